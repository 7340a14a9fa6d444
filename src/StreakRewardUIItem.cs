/*
 * One card of the daily login streak. Init picks the card's reward for a zero-based day and stores
 * the one-based card number. Refresh then draws the reward and sets the claim, used-joker and
 * collected masks from DailyLoginManager's streak length and availability. Clicking the claimable
 * card grants its reward; clicking any other card shows the reward name in a popup.
 */
using DG.Tweening;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class StreakRewardUIItem : MonoBehaviour {

	// cardIndex is one more than the daily login day, because daily login day is zero-based, but the display starts from 1
	int cardIndex;
	public RewardItem DailyReward;

	public Image BgImage;
	public Image RewardImage;
	public GameObject AlreadyCollectedMask;
	public GameObject JokerUsedMask;
	public GameObject ReadyToClaimMask;
	public TextMeshProUGUI RewardAmountText;
	public TextMeshProUGUI DayNumberText;

	string rewardName;
	
	public void Init(int day) {
		DailyReward = DailyLoginRewardDefinition.GetStreakReward(day);
		cardIndex = day + 1;
	}
	
	public void Refresh() {
		if (DailyReward == null) {
			return;
		}
		RefreshRewardDisplay();
		SetCardBGAndClick();
	}

	void RefreshRewardDisplay() {
		int rewardAmount = 0;
		Sprite itemSprite = null;
		// Reset on every call, so a reward with none of the known kinds leaves an empty name and
		// ShowInfoPopup shows nothing.
		rewardName = string.Empty;
		// Only the first kind with a positive amount is shown, in the order coins, diamonds,
		// reputation, warehouse item, gift box: a reward of 100 coins and 5 diamonds shows 100
		// with the coin sprite. A reward with none of these shows an empty amount and no sprite.
		if (DailyReward.MoneyReward > 0) {
			rewardAmount = DailyReward.MoneyReward;
			itemSprite = ResourcesManager.Instance.CoinSprite;
			rewardName = LocalizationManager.GetText("REWARD_COINS_NAME");
		}
		else if (DailyReward.PremiumMoneyReward > 0) {
			rewardAmount = DailyReward.PremiumMoneyReward;
			itemSprite = ResourcesManager.Instance.DiamondSprite;
			rewardName = LocalizationManager.GetText("REWARD_DIAMONDS_NAME");
		}
		else if (DailyReward.ReputationReward > 0) {
			rewardAmount = DailyReward.ReputationReward;
			rewardName = LocalizationManager.GetText("REWARD_REP_NAME");
			itemSprite = ResourcesManager.Instance.HeartSprite;
		}
		else if (DailyReward.ItemRewardType != WarehouseItemType.None) {
			rewardAmount = DailyReward.ItemCount;
			itemSprite = WarehouseItemDefinition.GetItemSprite(DailyReward.ItemRewardType);
			rewardName = WarehouseItemDefinition.GetItemName(DailyReward.ItemRewardType);
		}
		else if (DailyReward.GiftBoxRewardType != GiftBoxType.NONE) {
			rewardAmount = DailyReward.GiftBoxRewardCount;
			itemSprite = GiftManager.GetGiftBoxSprite(DailyReward.GiftBoxRewardType);
			rewardName = GiftManager.GetGiftBoxName(DailyReward.GiftBoxRewardType);
		}
				
		if (RewardAmountText != null) {
			if (rewardAmount > 0) {
				RewardAmountText.text = rewardAmount.ToString();
			}
			else {
				RewardAmountText.text = string.Empty;
			}
		}

		if (RewardImage != null) {
			if (itemSprite != null) {
				RewardImage.sprite = itemSprite;
			}
			else {
				RewardImage.sprite = null;
			}
		}
		
		if (DayNumberText != null) {
			DayNumberText.text = cardIndex.ToString();
		}
	}
	
	void SetCardBGAndClick() {

		var claimable = IsClaimableCard();
		
		if (ReadyToClaimMask != null) {
			ReadyToClaimMask.SetActive(claimable);
		}

		var button = transform.GetComponent<Button>();
		if (button != null) {
			button.interactable = claimable;
		}

		if (JokerUsedMask != null) {
			// A used joker hides the collected mask for that card, so the two masks never show
			// together.
			JokerUsedMask.SetActive(DailyLoginManager.Instance.IsJokerUsed(cardIndex));
		}

		if (AlreadyCollectedMask != null) {
			AlreadyCollectedMask.SetActive(IsAlreadyCollected() && !DailyLoginManager.Instance.IsJokerUsed(cardIndex));
		}
	}

	public bool IsClaimableCard() {
		// With a streak length of 3 and a reward available, card 3 (day 2) is the claimable one.
		return cardIndex == DailyLoginManager.Instance.DailyStreakLength && DailyLoginManager.Instance.IsRewardAvailableForClaiming;
	}

	bool IsAlreadyCollected() {

		//This cardIndex is one more than the actual day number
		//so for exclusive check we use < to check if the card is claimed or not
		//in claimable case DailyStreakLength is bigger by one so equality check is enough
		//cardIndex=DailyStreakLength && IsRewardAvailableForClaiming means it's claimable card, so we don't need the check
		if (cardIndex < DailyLoginManager.Instance.DailyStreakLength) {
			return true;
		}
		
		if (cardIndex == DailyLoginManager.Instance.DailyStreakLength && !DailyLoginManager.Instance.IsRewardAvailableForClaiming) {
			return true;
		}
		return false;
	}

	public void OnClick() {
		if (IsClaimableCard()) {
			TryToClaim();
		}
		else {
			ShowInfoPopup();
		}
	}

	void ShowInfoPopup() {
		if (rewardName == null || rewardName.Length == 0) {
			return;
		}
		UIPopup.Instance.ShowPopup(GetComponent<RectTransform>(), rewardName, PopupDirection.Up, 200f);
	}

	/// <summary>
	/// Returns true whenever the card was claimable at call time. The reward is granted, its
	/// particles spawned and the claim recorded with the manager before Refresh redraws the masks.
	/// </summary>
	public bool TryToClaim() {
		if (IsClaimableCard()) {
			if (DailyReward != null && DailyLoginManager.Instance.IsRewardAvailableForClaiming) {
				DailyReward.GrantRewards();
				DailyReward.CreateRewardParticles(transform);
				DailyLoginManager.Instance.RewardIsClaimed();
				
				string text = LocalizationManager.GetText("DAILY_STREAK_REWARDCLAIMED_TEXT");
				UIController.Instance.ShowInfoMessage(text);
				AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.QuestCompleted);
			}

			Refresh();
			return true;
		}

		return false;
	}

}
