using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// The dialog of a premium subscription package in the shop: its name, the diamonds it gives each
/// day, how many days it runs and its price, or the time left while the player's subscription is
/// active. Its buy button starts the store purchase of the package.
/// </summary>
public class PremiumSubPurchaseDialog : MonoBehaviour
{
    public TextMeshProUGUI PackageNameText;
    public TextMeshProUGUI DailyDiamondsText;
    public TextMeshProUGUI DurationText;
    public TextMeshProUGUI PriceText;
    public TextMeshProUGUI SubActiveText;
    public GameObject BuyButton;

    private PremiumShopSubscriptionPackage package;

    public void Refresh(SubscriptionPackageType packageType)
    {
        package = PremiumPackageDefinitions.GetPremiumSubPackage(packageType);
        if (package == null)
        {
            return;
        }

        if (PackageNameText != null)
        {
            PackageNameText.text = package.Name;
        }
        if (DailyDiamondsText != null)
        {
            DailyDiamondsText.text = string.Format(LocalizationManager.GetText("PREMIUM_SUB_DAILY_DIAMONDS_TEXT"), package.DiamondValue);
        }
        if (DurationText != null)
        {
            DurationText.text = string.Format(LocalizationManager.GetText("PREMIUM_SUB_DURATION_TEXT"), package.Duration);
        }
        if (PriceText != null)
        {
            PriceText.text = package.Price;
        }

        bool isActive = PremiumSubManager.IsPremiumSubActive();
        if (SubActiveText != null)
        {
            SubActiveText.gameObject.SetActive(isActive);
            if (isActive)
            {
                float remaining = (float)(PremiumSubManager.CurrentSubData.SubEndDate - TimeManager.Now).TotalSeconds;
                SubActiveText.text = string.Format(LocalizationManager.GetText("PREMIUM_SUB_ACTIVE_TEXT"), StringUtil.GetTimeString(remaining, false));
            }
        }
        if (BuyButton != null)
        {
            BuyButton.SetActive(!isActive);
        }

        ToggleVisibility(true);
    }

    public void BuyButtonClicked()
    {
        if (package == null || PremiumSubManager.IsPremiumSubActive())
        {
            return;
        }

        UnityShopHandler.Instance.BuyConsumable(package.IapID);
        ToggleVisibility(false);
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
