/*
 * Showing the dialog through ToggleVisibility(true) sets the static session flag that
 * ShouldShowPopupOnLoad checks, marks the dialog as shown and fills every assigned label from
 * PremiumSaleManager's current sale through Refresh. While the dialog is shown, FixedUpdate reads
 * the current sale again on each physics step. It hides the dialog once that sale is null or
 * inactive, and otherwise rewrites only the remaining time. Every UI reference is optional, and a
 * null one just skips that part.
 */
using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// The dialog of the current premium sale: its title, description, time left and bonuses (extra
/// diamonds, blueprints, gift boxes, paints). Its buy button opens the premium shop on the
/// package on sale. It pops up once per session when a sale is running as the hospital loads.
/// </summary>
public class PremiumSaleUIDialog : UISingleton<PremiumSaleUIDialog>
{
    public TextMeshProUGUI SaleTitleText;
    public TextMeshProUGUI SaleDescText;
    public TextMeshProUGUI RemainingTimeText;
    public TextMeshProUGUI DiamondsBonusText;
    public TextMeshProUGUI BonusBlueprintsText;
    public TextMeshProUGUI BonusBoxesText;
    public GameObject BonusPaintsPanel;

    /// <summary>
    /// This flag is static, so it outlives scene changes and dialog instances for the app's
    /// lifetime. It is only ever set, on show, and never cleared here.
    /// </summary>
    private static bool shownThisSession;
    private bool dialogShown;

    public static bool ShouldShowPopupOnLoad()
    {
        // Both conditions must hold: once the dialog has been shown this session, a running sale
        // no longer brings it up on load.
        return !shownThisSession && PremiumSaleManager.Instance.IsCurrentSaleActive();
    }

    private void FixedUpdate()
    {
        if (!dialogShown)
        {
            return;
        }

        PremiumSale sale = PremiumSaleManager.Instance.CurrentSale;
        if (sale == null || !sale.IsActive())
        {
            ToggleVisibility(false);
            return;
        }
        RefreshRemainingTime(sale);
    }

    public void Refresh()
    {
        PremiumSale sale = PremiumSaleManager.Instance.CurrentSale;
        if (sale == null)
        {
            return;
        }

        if (SaleTitleText != null)
        {
            SaleTitleText.text = sale.SaleTitle;
        }
        if (SaleDescText != null)
        {
            SaleDescText.text = sale.SaleDesc;
        }
        if (DiamondsBonusText != null)
        {
            // DiamondsBonus is a fraction, so 0.25 shows "+25%". A value of 0.004 rounds to "+0%"
            // but still activates the parent, because it is above zero.
            DiamondsBonusText.text = "+" + Mathf.RoundToInt(sale.DiamondsBonus * 100f) + "%";
            DiamondsBonusText.transform.parent.gameObject.SetActive(sale.DiamondsBonus > 0f);
        }
        if (BonusBlueprintsText != null)
        {
            BonusBlueprintsText.text = sale.BonusBlueprints.ToString();
            BonusBlueprintsText.transform.parent.gameObject.SetActive(sale.BonusBlueprints > 0);
        }
        if (BonusBoxesText != null)
        {
            // The count is paired with the name of the first box only, so three boxes read "3 x "
            // followed by the name of BonusBoxes[0].
            BonusBoxesText.text = sale.BonusBoxes.Length > 0 ? sale.BonusBoxes.Length + " x " + GiftManager.GetGiftBoxName(sale.BonusBoxes[0]) : string.Empty;
            BonusBoxesText.transform.parent.gameObject.SetActive(sale.BonusBoxes.Length > 0);
        }
        if (BonusPaintsPanel != null)
        {
            BonusPaintsPanel.SetActive(sale.HasBonusPaints());
        }
        RefreshRemainingTime(sale);
    }

    private void RefreshRemainingTime(PremiumSale sale)
    {
        if (RemainingTimeText != null && sale.SaleTimer != null)
        {
            RemainingTimeText.text = StringUtil.GetTimeString(sale.SaleTimer.TimeRemaining, false);
        }
    }

    public void BuyButtonClicked()
    {
        // Hiding the dialog first also clears dialogShown, which stops the FixedUpdate refresh
        // before the shop opens.
        ToggleVisibility(false);
        UIController.Instance.ShopUIController.BuyPackageOnSaleButtonClicked();
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);

        dialogShown = show;
        if (show)
        {
            // The flag is set before Refresh, so showing the dialog counts as this session's popup
            // even when there is no current sale to display.
            shownThisSession = true;
            Refresh();
        }
    }
}
