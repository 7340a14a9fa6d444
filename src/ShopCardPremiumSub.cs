/*
 * Premium shop card of a diamond subscription bought through the app store: the store's price,
 * the diamonds it gives each day and for how many days, and whether it is already running.
 */
using UnityEngine;
using TMPro;

public class ShopCardPremiumSub : ShopCard
{
    public TextMeshProUGUI DailyDiamondsText;
    public TextMeshProUGUI DurationText;
    public GameObject ActivePanel;

    private PremiumShopSubscriptionPackage package;

    public void Refresh(PremiumSubListData data)
    {
        package = PremiumPackageDefinitions.GetPremiumSubPackage(data.PremiumSubPackageType);
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (DailyDiamondsText != null)
        {
            DailyDiamondsText.text = package.DiamondValue.ToString();
        }
        if (DurationText != null)
        {
            DurationText.text = StringUtil.GetTimeString(package.Duration * 86400f, false);
        }
        if (ActivePanel != null)
        {
            ActivePanel.SetActive(PremiumSubManager.IsPremiumSubActive());
        }
    }

    protected override void RefreshCardPrice()
    {
        if (cardPriceText != null)
        {
            cardPriceText.text = package.Price;
        }
    }

    protected override bool TryToPurchase()
    {
        if (PremiumSubManager.IsPremiumSubActive())
        {
            return false;
        }
        UnityShopHandler.Instance.BuyConsumable(package.IapID);
        return true;
    }

    protected override string GetName()
    {
        return package.Name;
    }


    protected override Sprite GetSprite()
    {
        return ResourcesManager.Instance.DiamondSprite;
    }
}
