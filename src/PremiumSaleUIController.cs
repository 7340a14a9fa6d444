/*
 * Keeps the premium sale button and its countdown label in step with the current sale by polling
 * it on every fixed update. The button is hidden while there is no sale, the sale is inactive, or
 * its timer is missing or finished. Otherwise the button is shown and the label shows the
 * remaining time. Clicking the button opens the sale dialog.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PremiumSaleUIController : MonoBehaviour
{
    [SerializeField]
    GameObject SaleDialogButton;

    [SerializeField]
    TextMeshProUGUI RemainingTimeLabel;

    void ToggleSaleButton(bool showButton)
    {
        if (SaleDialogButton != null)
        {
            SaleDialogButton.SetActive(showButton);
        }
    }

    void RefreshRemainingTimeLabels(float remainingTime)
    {
        // Set remaining time labels
        string remainingTimeText = StringUtil.GetTimeString(remainingTime, false);
        if (RemainingTimeLabel != null)
        {
            RemainingTimeLabel.text = remainingTimeText;
        }
    }

    public void FixedUpdate()
    {
        PremiumSale premiumSale = PremiumSaleManager.Instance.CurrentSale;
        if (premiumSale == null || premiumSale.IsActive() == false)
        {
            ToggleSaleButton(false);
            return;
        }

        TimeObject saleTimer = premiumSale.SaleTimer;
        // A finished timer hides the button even while the sale still reports itself active.
        bool isTimerPlaying = saleTimer != null && saleTimer.HasFinished == false;
        ToggleSaleButton(isTimerPlaying);

        if (isTimerPlaying)
        {
            RefreshRemainingTimeLabels(saleTimer.TimeRemaining);
        }
    }

    public void PremiumSaleButtonClicked()
    {
        UISingleton<PremiumSaleUIDialog>.Instance.ToggleVisibility(true);
    }
}
