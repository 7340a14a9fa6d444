/*
 * Drives the shop screen by showing or hiding its named DoozyUI elements, switching which card
 * list is visible, and reloading the room, prop and premium lists with the current room and prop
 * modes. Each button handler opens the shop on a given tab. It shows the shared elements, selects
 * a card list by its index in shopCardLists, tells the tab group which tab to highlight, and
 * reloads the lists, passing a scroll factor to the premium list in some handlers.
 */
using UnityEngine;
using DoozyUI;

public class ShopUIController : MonoBehaviour {
    private ShopModeRooms currentRoomShopMode;

    [SerializeField]
    private RoomListController roomListController = null;

    private ShopModeProps currentPropShopMode;

    [SerializeField]
    private PropListController propListController = null;

    [SerializeField]
    public PremiumShopListController premiumListController = null;

    public PremiumSalePurchaseDialog SalePurchaseDialog;

    public PremiumSubPurchaseDialog SubscriptionPurchaseDialog;

    public TabButtonGroupController TabButtonGroupController = null;

    public GameObject BackButton;

    /// <summary>
    /// Scroll factor passed to the premium list for diamond packages, between the default of 0 and
    /// the 1 used for boxes.
    /// </summary>
    private const float DiamondPackagesScrollFactor = 0.45f;

    private static string[] shopDoozyElements = new string[] { "shop_bg", "shop_mask", "shop_side_buttons", "shop_tabs_room", "shop_tabs_prop" , "shop_cards_prop_submenu" };
    /// <summary>
    /// Order matters: ChangeStoreMode shows only the entry whose index equals the tab, so 0 is
    /// premium, 1 props, 2 rooms and 3 the prop submenu.
    /// </summary>
    private static string[] shopCardLists = new string[] { "shop_cards_premium", "shop_cards_prop", "shop_cards_room" , "shop_cards_prop_submenu" };

    public void Refresh()
    {
        RefreshRooms();
        RefreshProps();
        RefreshPremiumShop();
    }
    
    public void RefreshRooms()
    {
        roomListController.ReloadData(currentRoomShopMode);
    }

    public void RefreshProps()
    {
        propListController.ReloadData(currentPropShopMode);
    }

    public void RefreshPremiumShop(float scrollFactor = 0f)
    {
        premiumListController.ReloadData(scrollFactor);
    }

    public void ToggleVisibility(bool visible)
    {
        for (int i = 0; i < shopDoozyElements.Length; ++i)
        {
            UIUtil.ShowHideUiElement(shopDoozyElements[i], visible, false);
        }
        // Card lists are only hidden here, never shown; ChangeStoreMode picks the single list to
        // show.
        if (! visible) {
            for (int i = 0; i < shopCardLists.Length; ++i)
            {
                UIUtil.ShowHideUiElement(shopCardLists[i], visible, false);
            }
        }
    }

    public void ChangeStoreMode(int tab) {
        for (int i = 0; i < shopCardLists.Length; ++i)
        {
            // Every other list is hidden, so a tab outside 0 to 3 hides them all.
            bool visibility = (i == tab);
            UIUtil.ShowHideUiElement(shopCardLists[i], visibility, false);
        }

        Refresh();
        RefreshBackButton(tab);
    }
    
    public void ChangeRoomStoreMode(int mode)
    {
        // Casts the int from the UI event directly to ShopModeRooms; the new mode takes effect
        // through the full Refresh that follows.
        ShopModeRooms smode = (ShopModeRooms)mode;
        currentRoomShopMode = smode;
        Refresh();
    }

    public void ChangePropStoreMode(int mode) {
		ShopModeProps smode = (ShopModeProps) mode;
		currentPropShopMode = smode;
        Refresh();
	}

    public void OpenShopButtonClicked()
    {
        // open the 'Room' tab in the store
        ToggleVisibility(true);
        // Room mode 2 and card list 2 (shop_cards_room) open the rooms tab; the mode is set first,
        // so the refresh inside ChangeStoreMode already uses it.
        ChangeRoomStoreMode(2);
        ChangeStoreMode(2);

        TabButtonGroupController.TabButtonClicked(0);

        Refresh();

        UIController.Instance.ToggleMainLeftRightButtons(false);
    }

    public void BuyCoinsButtonClicked()
    {
        // open the 'Premium' tab in the store
        ToggleVisibility(true);
        ChangeStoreMode(0);

        TabButtonGroupController.TabButtonClicked(4);

        RefreshPremiumShop();

        UIController.Instance.ToggleMainLeftRightButtons(false);
    }

    public void BuyDiamondsButtonClicked()
    {
        ToggleVisibility(true);
        ChangeStoreMode(0);

        TabButtonGroupController.TabButtonClicked(4);

        // Scroll the shop down to show the diamond sections after they refresh
        RefreshPremiumShop(scrollFactor: DiamondPackagesScrollFactor);

        UIController.Instance.ToggleMainLeftRightButtons(false);
    }

    public void WatchDiamondRVButtonClicked()
    {
        ToggleVisibility(true);
        ChangeStoreMode(0);

        TabButtonGroupController.TabButtonClicked(4);

        RefreshPremiumShop();

        UIController.Instance.ToggleMainLeftRightButtons(false);
    }

    public void BuyMoreBoxesButtonClicked()
    {
        ToggleVisibility(true);
        ChangeStoreMode(0);

        TabButtonGroupController.TabButtonClicked(4);

        // Unlike the other premium handlers, this one passes scroll factor 1 and leaves the main
        // left and right buttons as they are.
        RefreshPremiumShop(1f);
    }

    public void BuyPackageOnSaleButtonClicked()
    {
        ToggleVisibility(true);
        ChangeStoreMode(0);

        TabButtonGroupController.TabButtonClicked(4);

        RefreshPremiumShop();
        premiumListController.ScrollToPackageOnSale();

        UIController.Instance.ToggleMainLeftRightButtons(false);
    }

    private void RefreshBackButton(int storeMode)
    {
        if (BackButton != null)
        {
            // The back button is shown only for store mode 1, the props card list.
            BackButton.SetActive(storeMode == 1);
        }
    }
}
