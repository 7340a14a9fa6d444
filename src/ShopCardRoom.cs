/*
 * Fills one room shop card and handles its purchase, using static room definitions and the room
 * manager's live counts. Init stores the room type and calls Refresh, which runs the base card
 * refresh and then shows the placed-versus-allowed count and the build time. It overrides the base
 * lock display, price display and lock test. A room counts as locked when the player's level
 * allows zero rooms of its type. A stored room replaces the price with a stored count and shows a
 * zero build time. TryToPurchase checks with the room manager first and explains a refusal by
 * testing its causes in a fixed order.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

// ShopCardRoom holds all the references to the GameObjects that make up a shop item card in the rooms list

public class ShopCardRoom : ShopCard
{
    public RoomType RoomType;

    // Additional elements
    public GameObject PlacedRoomCountPanel;
    public TextMeshProUGUI PlacedRoomCountText;
    public GameObject RoomBuildTimePanel;
    public TextMeshProUGUI RoomBuildTimeText;
    public Image PriceCoinImage;
    public Image StoredBoxImage;

    public void Init(RoomType type)
    {
        RoomType = type;
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        RefreshRoomCount();
        RefreshRoomBuildTime();
    }

    void RefreshRoomCount()
    {
        int allowedRoomsCount = RoomDefinition.GetAllowedRoomsForType(RoomType, PlayerProfile.CurrentPlayer.Level);
        int placedRoomsCount = RoomManager.GetPlacedRoomsCount(RoomType, false);

        // Add any rooms that are being constructed to the placed roomss count
        placedRoomsCount += RoomManager.GetConstructionSitesCount(RoomType);

        if (PlacedRoomCountText != null)
        {
            // Rooms under construction count as placed, so 2 built and 1 under construction with 3
            // allowed shows "3 / 3".
            PlacedRoomCountText.text = string.Format("{0} / {1}", placedRoomsCount, allowedRoomsCount);    
        }

        // The card is marked full once placed plus under-construction rooms reach the allowance;
        // in the example above it is passed true.
        RefreshCardColor(placedRoomsCount >= allowedRoomsCount);
    }

    protected override void RefreshLockedDisplay()
    {
        base.RefreshLockedDisplay();

        // Locked cards hide the count and build-time panels, which have no use while no room of
        // this type is allowed.
        if (IsLocked())
        {
            HideElementsWhenLocked();
        }
        else
        {
            ShowElementsWhenUnlocked();
        }
    }

    protected override string GetLockedText()
    {
        if (!IsLocked())
        {
            return string.Empty;
        }
        int unlockLevel = RoomDefinition.GetRoomUnlockLevel(RoomType);
        unlockLevel = PlayerProfile.GetUserDisplayLevel(unlockLevel);
        string lockedText = string.Format(LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL"), unlockLevel.ToString());
        return lockedText;
    }

    void RefreshRoomBuildTime()
    {
        if (RoomBuildTimeText != null)
        {
            int storedRoomsCount = RoomManager.GetStoredRoomsOfType(RoomType);
            // When a room of this type is in storage, the card shows zero build time instead of
            // the construction time.
            if (storedRoomsCount > 0)
            {
                RoomBuildTimeText.text = StringUtil.GetTimeString(0f, false);
            }
            else
            {
                RoomBuildTimeText.text = StringUtil.GetTimeString(RoomManager.GetRoomConstructionTime(RoomType), false);    
            }
        }
    }

    protected override void RefreshCardPrice()
    {
        int storedRoomsCount = RoomManager.GetStoredRoomsOfType(RoomType);
        // With stored rooms the coin icon is hidden and the price label shows the stored count
        // instead, e.g. 2 stored rooms fill the stored-text template with 2.
        if (storedRoomsCount > 0)
        {
            PriceCoinImage.gameObject.SetActive(false);
            string storedLabel = string.Format(LocalizationManager.GetText("ROOM_MISC_STORED_TEXT"), storedRoomsCount);
            cardPriceText.text = storedLabel;
        }
        else
        {
            PriceCoinImage.gameObject.SetActive(true);
            base.RefreshCardPrice();
        }
    }

    void HideElementsWhenLocked()
    {
        PlacedRoomCountPanel.gameObject.SetActive(false);
        RoomBuildTimePanel.gameObject.SetActive(false);
        LockedPanel.SetActive(true);
    }

    void ShowElementsWhenUnlocked()
    {
        PlacedRoomCountPanel.gameObject.SetActive(true);
        RoomBuildTimePanel.gameObject.SetActive(true);
        LockedPanel.SetActive(false);
    }

    protected override bool TryToPurchase()
    {
        // CanPurchaseRoom decides the result. BuyNewRoom then places the room, and the UI state is
        // updated only when a free spot was found.
        bool canBuy = RoomManager.CanPurchaseRoom(RoomType);
        if (canBuy)
        {
            // Buy succesful!
            bool foundFreeSpot = GameController.Instance.BuyNewRoom(RoomType);
            if (foundFreeSpot)
            {
                UIController.Instance.UpdateUIState();
            }
        }
        else
        {
            // Refusal causes are tested in this order: construction not allowed, level too low,
            // not enough regular currency, and otherwise the allowance for this type already used
            // up.
            if (RoomManager.IsConstructionAllowed() == false)
            {
                // Construction site is busy
                UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("ROOM_MISC_UNDERCONSTRUCTION_TEXT"));
            }
            else if (PlayerProfile.CurrentPlayer.Level < RoomDefinition.GetRoomUnlockLevel(RoomType))
            {
                // Level not high enough
                int displayLevel = PlayerProfile.GetUserDisplayLevel(RoomDefinition.GetRoomUnlockLevel(RoomType));
                string lockedText = string.Format(LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL"), displayLevel);
                UIController.Instance.ShowInfoMessage(lockedText);
            }
            else if (!PlayerProfile.CurrentPlayer.CanPay(RoomDefinition.GetRoomPrice(RoomType), Currency.Regular))
            {
                GenericAdvisorDialog.Instance.ShowMissingCurrencyDialog(GetCurrency());
            }
            else
            {
                // No free spot. Probably own the max. amount
                int allowedRoomCount = RoomDefinition.GetAllowedRoomsForType(RoomType, PlayerProfile.CurrentPlayer.Level);
                string text = string.Format(LocalizationManager.GetText("ROOM_MISC_ALREADYOWN_TEXT"), allowedRoomCount);
                UIController.Instance.ShowInfoMessage(text);
            }
        }
        // Reports the CanPurchaseRoom check, not whether BuyNewRoom found a spot.
        return canBuy;
    }

    protected override string GetName()
    {
        return RoomDefinition.GetRoomName(RoomType);
    }

    protected override long GetPrice()
    {
        return RoomDefinition.GetRoomPrice(RoomType);
    }

    protected override Sprite GetSprite()
    {
        return RoomDefinition.GetRoomIcon(RoomType);
    }

    protected override string GetInfoPopupText()
    {
        return RoomDefinition.GetRoomDescription(RoomType);
    }

    protected override bool IsLocked()
    {
        int allowedRoomsForType = RoomDefinition.GetAllowedRoomsForType(RoomType, PlayerProfile.CurrentPlayer.Level);
        // Locking follows the per-level allowance rather than the unlock level, so a type becomes
        // available at the first level that allows at least one room.
        return allowedRoomsForType == 0;
    }
}
