/*
 * Premium shop card that gives diamonds for watching a reward video: how many diamonds a video
 * gives and how many videos are left today. Buying asks the ads service for the video; the
 * diamonds are given when it reports the video watched.
 */
using UnityEngine;
using TMPro;

public class ShopCardDiamondRewardVideo : ShopCard
{
    public TextMeshProUGUI VideosLeftText;

    public override void Refresh()
    {
        base.Refresh();
        if (VideosLeftText != null)
        {
            VideosLeftText.text = string.Format("{0}/{1}", MobusiImplementation.Instance.GetAvailableRv(RewardVideoType.DiamondReward),
                RewardVideoDefinition.GetMaxRVsOfType(RewardVideoType.DiamondReward));
        }
    }

    protected override void RefreshCardPrice()
    {
        if (cardPriceText != null)
        {
            cardPriceText.text = "+" + RewardVideoDefinition.RVDiamondRewardVideo + UIUtil.GetInlineIcon(UIUtil.IconType.Diamond);
        }
    }

    protected override bool TryToPurchase()
    {
        if (!MobusiImplementation.Instance.IsRewardVideoReady(RewardVideoType.DiamondReward))
        {
            return false;
        }
        MobusiImplementation.Instance.RequestRewardVideo(RewardVideoType.DiamondReward, OnVideoComplete);
        return true;
    }

    private void OnVideoComplete()
    {
        int diamonds = RewardVideoDefinition.RVDiamondRewardVideo;
        PlayerProfile.CurrentPlayer.ReceivePremiumMoney(diamonds);
        UIController.Instance.PlayerReceivedPremiumMoney(diamonds);
        Refresh();
    }

    protected override string GetName()
    {
        return string.Format(LocalizationManager.GetText("RV_WATCH_AD_TITLE_TEXT"), UIUtil.GetInlineIcon(UIUtil.IconType.PlayVideo));
    }


    protected override Sprite GetSprite()
    {
        return ResourcesManager.Instance.DiamondSprite;
    }

    protected override bool IsLocked()
    {
        return !MobusiImplementation.Instance.IsRewardVideoReady(RewardVideoType.DiamondReward);
    }
}
