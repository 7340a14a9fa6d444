using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//reward card display item, e.g. gift box contents shown in a reward popup
public class GiftRewardDisplayItem : MonoBehaviour
{
	public Image ItemImage;
	public Image BackgroundImage;
	public TextMeshProUGUI ItemNameText;
	public TextMeshProUGUI ItemCountText;

	public Sprite RegularCardSprite;
	public Sprite RareCardSprite;

	public RewardItemWithQuality Package;
	
	public void Init(RewardItemWithQuality package)
	{
		Package = package;
		if(Package == null)
			return;

		//gift reward items can be special or not, based on quality variable
		//if item quality is rare, special background will used
		UpdateContentImage(ItemImage, Package.Rewards);
		UpdateContentText(ItemNameText, ItemCountText, Package.Rewards);
		UpdateBackgroundImage(package.Quality);
	}
	
	public void Init(RewardItem rewards)
	{
		Package = null;
		UpdateContentImage(ItemImage, rewards);
		UpdateContentText(ItemNameText, ItemCountText, rewards);
	}
	
	public void UpdateBackgroundImage(RewardItemQuality quality)
	{
		Sprite backgroundSprite = RegularCardSprite;
		if(quality == RewardItemQuality.Rare)
			backgroundSprite = RareCardSprite;

		if(BackgroundImage != null)
		{
			BackgroundImage.sprite = backgroundSprite;
		}
	}
	
	//after the card animation completes, play sounds for reward
	public void OnAnimationComplete()
	{
		PlayRewardSound(Package);
	}

	//gift item details from gift card reward
	public static void UpdateContentImage(Image image, RewardItem rewards)
	{
		if(rewards == null || image == null)
			return;
		
		Sprite sprite = null;
		if(rewards.MoneyReward > 0)
			sprite = ResourcesManager.Instance.CoinSprite;
		else if(rewards.PremiumMoneyReward > 0)
			sprite  = ResourcesManager.Instance.DiamondSprite;
		else if(rewards.ExpReward > 0)
			sprite  = ResourcesManager.Instance.ExpStarSprite;
		else if(rewards.ReputationReward > 0)
			sprite  = ResourcesManager.Instance.HeartSprite;
		else if(rewards.ItemRewardType != WarehouseItemType.NONE)
		{
			//reward item is some kind of an item
			WarehouseItemType itemType = rewards.ItemRewardType;
			sprite = WarehouseItemDefinition.GetItemSprite(itemType);
		}
		else if(rewards.GiftBoxRewardType != GiftBoxType.NONE)
		{
			//reward item is gift box type
			GiftBoxType giftBoxType = rewards.GiftBoxRewardType;
			sprite = GiftManager.GetGiftBoxSprite(giftBoxType);
		}
		
		if(image != null)
		{
			image.sprite = sprite;
		}
	}
	
	//gift item name and count get updated based on reward item type
	//in the case of gift box, name and count stay empty
	public static void UpdateContentText(TextMeshProUGUI nameLabel, TextMeshProUGUI countLabel, RewardItem rewards)
	{
		if(rewards == null)
			return;

		string name = string.Empty;
		string count = string.Empty;
		bool hasX = false;

		if(rewards.MoneyReward > 0)
		{
			name = LocalizationManager.GetText("REWARD_COINS_NAME");
			count = rewards.MoneyReward.ToString();
		}
		else if(rewards.PremiumMoneyReward > 0)
		{
			name = LocalizationManager.GetText("REWARD_DIAMONDS_NAME");
			count = rewards.PremiumMoneyReward.ToString();
		}
		else if(rewards.ExpReward > 0)
		{
			name = LocalizationManager.GetText("REWARD_XP_NAME");
			count = rewards.ExpReward.ToString();
		}
		else if(rewards.ReputationReward > 0)
		{
			name = LocalizationManager.GetText("REWARD_REP_NAME");
			count = rewards.ReputationReward.ToString();
		}
		else if(rewards.ItemRewardType  != WarehouseItemType.NONE)
		{
			WarehouseItemType itemType = rewards.ItemRewardType;
			int itemCount = rewards.ItemCount;
			
			count = itemCount.ToString();
			name = WarehouseItemDefinition.GetItemName(itemType);
			hasX = true;
		}
		else if(rewards.GiftBoxRewardType != GiftBoxType.NONE)
		{
			count = string.Empty;
		}

		if(nameLabel != null)
		{
			nameLabel.text = name;
		}

		if(countLabel != null)
		{
			string xCount = hasX ? "x" : string.Empty;
			countLabel.text = xCount + count;
		}
	}

	//sound variation is depending on reward item
	public static void PlayRewardSound(RewardItemWithQuality package)
	{
		if(package == null)
			return;

		if(package.Rewards.MoneyReward > 0)
		{
			AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.CoinJingle);
		}
		else if(package.Rewards.PremiumMoneyReward > 0)
		{
			AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.CoinJingleMusic);
		}
		else if(package.Rewards.ExpReward > 0)
		{
			AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
		}
		else if(package.Rewards.ReputationReward > 0)
		{
			AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
		}
		else if(package.Rewards.ItemRewardType != WarehouseItemType.NONE || package.Rewards.GiftBoxRewardType != GiftBoxType.NONE)
		{
			if(WarehouseItemDefinition.IsItemPatientBoost(package.Rewards.ItemRewardType) ||
				WarehouseItemDefinition.IsItemStaffBoost(package.Rewards.ItemRewardType) ||
				GlobalBoosterDefinition.IsItemBooster(package.Rewards.ItemRewardType))
			{
				AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.PatientGivenCure);
			}
			else
			{
				AudioManager.Instance.PlayRandomWhItemAddSound();
			}
		}
	}
}
