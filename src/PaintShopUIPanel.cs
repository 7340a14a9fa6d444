/*
 * Panel that opens and closes the paint shop and switches between its floor, outer wall and inner
 * wall tabs. Opening shows either the shop elements or a locked panel, depending on PaintShop's
 * unlock state. For an unlocked shop it also selects the tab with value 0 and moves the camera to
 * the shop preview. Switching a tab reloads the card list for that mode and sets the matching
 * subtitle.
 */
using UnityEngine;
using TMPro;

public class PaintShopUIPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI subtitleText;

    [SerializeField]
    private TextMeshProUGUI lockedLevelText;

    [SerializeField]
    private PaintShopListController paintShopListController;

    private PaintShopMode currentPaintShopMode = PaintShopMode.OuterWalls;

    /// <summary>
    /// UI element names that UIUtil shows or hides together when the shop is unlocked; the second
    /// array is used while it is locked.
    /// </summary>
    private static string[] paintShopDoozyElements = new string[]
    {
        "paint_shop_bg",
        "paint_shop_cards",
        "paint_shop_title"
    };

    private static string[] paintShopLockedDoozyElements = new string[]
    {
        "paint_shop_locked_panel"
    };

    // Init methods

    void Start()
    {
        RefreshLocalizedLabels();
    }

    private void RefreshLocalizedLabels()
    {
        if (lockedLevelText != null)
        {
            string lockedLevelLabel = LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL");
            // Fills the localized format with PlayerProfile's display level for the paint shop
            // lock.
            string lockedLevelText = string.Format(lockedLevelLabel, PlayerProfile.GetUserDisplayLevel(LockedContentType.PaintShop));
            this.lockedLevelText.text = lockedLevelText;
        }
    }

    #region Button actions

    public void ChangePaintShopMode(int tab)
    {
        // The tab index is cast straight to PaintShopMode, so the tabs must follow the enum's
        // order.
        PaintShopMode paintShopMode = (PaintShopMode)tab;
        this.currentPaintShopMode = paintShopMode;
        Refresh();
    }

    public void OpenPaintShop()
    {
        ToggleVisibility(true);

        // A locked shop still shows its locked panel but gets no data load or camera change.
        if (!PaintShop.Instance.IsPaintShopUnlocked())
        {
            return;
        }

        ChangePaintShopMode(0);

        // Set preview in paint shop
        CameraManager.Instance.SetPreviewPaintShop();
    }

    #endregion

    #region Refresh methods

    public void Refresh()
    {
        RefreshData();
        RefreshSubtitle();
    }

    private void RefreshData()
    {
        paintShopListController.ReloadData(currentPaintShopMode);
    }

    private void RefreshSubtitle()
    {
        switch (currentPaintShopMode)
        {
            case PaintShopMode.Floors:
                subtitleText.text = LocalizationManager.GetText("PAINT_SHOP_INSIDE_FLOORS_TAB");
                break;

            case PaintShopMode.OuterWalls:
                subtitleText.text = LocalizationManager.GetText("PAINT_SHOP_OUTSIDE_WALLS_TAB");
                break;

            case PaintShopMode.InnerWalls:
                subtitleText.text = LocalizationManager.GetText("PAINT_SHOP_INSIDE_WALLS_TAB");
                break;
        }
    }

    #endregion

    #region Visibility methods

    public void ToggleVisibility(bool visible)
    {
        if (PaintShop.Instance.IsPaintShopUnlocked())
        {
            foreach (string doozyElement in paintShopDoozyElements)
            {
                UIUtil.ShowHideUiElement(doozyElement, visible);
            }

            // In case you closed the paint shop without pressing on a card, reset preview
            if (!visible)
            {
                // Runs only when an unlocked shop is being hidden.
                PaintShop.Instance.SetCurrentPaints();
            }
        }
        else
        {
            foreach (string doozyElement in paintShopLockedDoozyElements)
            {
                UIUtil.ShowHideUiElement(doozyElement, visible);
            }
        }

        // The main left and right buttons always take the opposite of the shop's visibility,
        // whether it is locked or not.
        UIController.Instance.ToggleMainLeftRightButtons(!visible);
    }

    #endregion
}
