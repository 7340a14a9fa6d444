/*
 * Drives the upgrade panel for the game controller's current room. While panelShown is true,
 * FixedUpdate redraws the panel every physics step through Refresh. Refresh first draws the name,
 * level, icon, base stats and next-level gains, then shows either the progress panel with timer
 * and instant-finish price or the normal panel with cost and lock message. The upgrade button
 * starts an upgrade directly or through a missing-resources dialog, and DoUpgrade grants
 * experience afterwards. The instant-finish button pays premium currency to complete a running
 * upgrade. ToggleVisibility, OnShow and OnHide keep panelShown in step with the panel.
 */
using DoozyUI;
using UnityEngine;
using System.Collections.Generic;
using AlleTro.Analytics;
using TMPro;
using UnityEngine.UI;

public class RoomUpgradeUIController : MonoBehaviour
{
    public TextMeshProUGUI RoomNameText;
    public Image RoomIcon;
    public TextMeshProUGUI RoomLevelText;
    public TextMeshProUGUI NextRoomLevelText;

    public TextMeshProUGUI StatTreatmentTimeText;
    public TextMeshProUGUI StatIncomePerPatientText;
    public TextMeshProUGUI StatStoredMoneyText;

    public UIElement NormalElementsPanel;
    public GameObject UpgradeCostPanel;

    public TextMeshProUGUI DataUpgradeTimeText;
    public TextMeshProUGUI DataUpgradeCostText;
    public TextMeshProUGUI DataBlueprintsText;

    public TextMeshProUGUI UpgradeInfoText;
    public GameObject UpgradeButton;

    public UIElement UpgradeProgressPanel;
    public TextMeshProUGUI UpgradeInProgressLabel;
    public LoaderBar UpgradeProgressBar;

    public TextMeshProUGUI InstantFinishCostLabel;

    /// <summary>
    /// Controls the per-step redraw; ToggleVisibility, OnShow and OnHide set it.
    /// </summary>
    private bool panelShown;

    /// <summary>
    /// Names of the UI elements that ToggleVisibility shows or hides together.
    /// </summary>
    private static readonly string[] DoozyUIElements = new string[]
    {
        "upgrade_simple",
        "upgrade_simple_mask"
    };

    /// <summary>
    /// Runs on the physics step, so while the panel is shown it is rebuilt at the fixed timestep,
    /// which keeps the timer, progress bar and instant-finish price current.
    /// </summary>
    private void FixedUpdate()
    {
        if (panelShown)
        {
            UpdateStep();
        }
    }

    private void UpdateStep()
    {
        Room room = GameController.Instance.CurrentRoom;
        if (room == null)
        {
            return;
        }

        Refresh();
    }

    public void Refresh()
    {
        Room room = GameController.Instance.CurrentRoom;
        if (room == null)
        {
            return;
        }

        // Basic info is drawn in both states. The branch then decides which of the two panels is
        // visible and hides the other.
        RefreshBasicRoomInfo(room);
        if (room.IsBeingUpgraded)
        {
            RefreshDuringUpgrade(room);
        }
        else
        {
            RefreshNormal(room);
        }
    }

    private void RefreshDuringUpgrade(Room currentRoom)
    {
        RefreshInstantFinishCostLabel(currentRoom);
        RefreshUpgradeTimerLabel(currentRoom);

        if (UpgradeInProgressLabel != null)
        {
            UIUtil.ShowHideUiElement(UpgradeProgressPanel, true);
        }

        UIUtil.ShowHideUiElement(NormalElementsPanel, false);
    }

    private void RefreshNormal(Room currentRoom)
    {
        RefreshUpgradeCost(currentRoom);

        if (UpgradeInProgressLabel != null)
        {
            UIUtil.ShowHideUiElement(UpgradeProgressPanel, false);
        }

        UIUtil.ShowHideUiElement(NormalElementsPanel, true);
    }

    private void RefreshBasicRoomInfo(Room currentRoom)
    {
        if (currentRoom == null)
        {
            return;
        }

        var isMaxLevel = currentRoom.IsMaxLevel();
        // Room.Level is shown one higher, so a room with Level 2 displays as level 3, and its next
        // level as 4.
        var currentLevel = currentRoom.Level + 1;
        string roomName = RoomDefinition.GetRoomName(currentRoom.RoomType);

        if (RoomLevelText != null)
        {
            RoomLevelText.text = string.Format(LocalizationManager.GetText("LEVEL_TEXT"), currentLevel);
        }

        if (NextRoomLevelText != null)
        {
            // At max level the next-level label repeats the current level (for example 5 and 5)
            // instead of showing one more.
            string nextLevel = (isMaxLevel ? currentLevel : (currentLevel + 1)).ToString();
            NextRoomLevelText.text = nextLevel;
        }

        if (RoomIcon != null)
        {
            Sprite iconSprite = RoomDefinition.GetRoomIcon(currentRoom.RoomType);
            RoomIcon.sprite = iconSprite;
        }

        if (RoomNameText != null)
        {
            // At max level the title names the room with its current level; otherwise it names the
            // level the upgrade leads to.
            if (isMaxLevel)
            {
                var text = string.Format(LocalizationManager.GetText("ROOM_MISC_ROOMTYPELEVEL_TEXT"), roomName, currentLevel);
                RoomNameText.text = text;
            }
            else
            {
                var text = string.Format(LocalizationManager.GetText("ROOM_UPGRADE_UPGRADETOLEVEL_TEXT"), roomName, (currentLevel + 1).ToString());
                RoomNameText.text = text;
            }
        }

        // Stats must be written before gains. RefreshRoomStats replaces the three stat texts and
        // RefreshRoomGains appends to them, so each redraw starts from fresh base values instead
        // of stacking suffixes.
        RefreshRoomStats(currentRoom);

        var nextLevelDefinition = GetNextUpgradeLevel(currentRoom);
        RefreshRoomGains(currentRoom, nextLevelDefinition);
    }

    private void RefreshUpgradeCost(Room currentRoom)
    {
        if (currentRoom == null)
        {
            return;
        }

        var isMaxLevel = currentRoom.IsMaxLevel();
        var nextLevel = GetNextUpgradeLevel(currentRoom);
        string upgradeInfo = null;

        // The button's visibility depends on IsUpgradePossible alone, not on the branches below.
        UpgradeButton.gameObject.SetActive(currentRoom.IsUpgradePossible());

        // Max level hides the cost panel and shows the max-level message. Otherwise, if a next
        // level exists, the cost panel is shown, and a lock message is set only when the player's
        // level is below the required level. If neither case applies, the cost panel keeps its
        // previous state.
        if (isMaxLevel)
        {
            upgradeInfo = LocalizationManager.GetText("ROOM_UPGRADE_ROOMISMAXLVL_TEXT");
            UpgradeCostPanel.gameObject.SetActive(false);
        }
        else if (nextLevel != null)
        {
            var levelRequired = nextLevel.GetRequiredLevel(currentRoom.RoomType);
            if (PlayerProfile.CurrentPlayer.Level < levelRequired)
            {
                // The required level is passed through GetUserDisplayLevel before it is shown in
                // yellow.
                var levelToShow = PlayerProfile.GetUserDisplayLevel(levelRequired);
                upgradeInfo = string.Format(
                    LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL"),
                    UIUtil.GetColoredText(Constants.HexColorYellow, levelToShow.ToString())
                );
            }

            UpdateTimeCostLabel(currentRoom, nextLevel);
            UpgradeCostPanel.gameObject.SetActive(true);
        }

        if (UpgradeInfoText != null)
        {
            if (upgradeInfo != null)
            {
                UpgradeInfoText.text = upgradeInfo;
            }

            // With no message the label is hidden but keeps its old text.
            UpgradeInfoText.gameObject.SetActive(upgradeInfo != null);
        }
    }

    private void UpdateTimeCostLabel(Room room, RoomDefinition.RoomLevelDefinition nextLevel)
    {
        if (nextLevel == null || room == null)
        {
            return;
        }

        var money = nextLevel.UpgradeCost;
        string moneyStr = UIUtil.GetMoneyBasedColoredText(money, Currency.Regular);

        // The duration is looked up from the room's current Level, the same lookup
        // RefreshUpgradeTimerLabel uses for its total.
        var upgradeTime = RoomManager.GetRoomUpgradeTime(room.Level);
        string timeStr = StringUtil.GetTimeString(upgradeTime);

        string blueprintStr = string.Empty;
        if (nextLevel != null)
        {
            var blueprints = nextLevel.BlueprintCost;
            // Blueprints are shown only when the next level costs some. The stock count is yellow
            // when it covers the cost and red otherwise, so 3 in stock against 5 needed shows a
            // red 3 followed by /5.
            if (blueprints > 0)
            {
                var hasEnoughBlueprints = (Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint) >= blueprints);
                var bpColor = (hasEnoughBlueprints)
                    ? Constants.HexColorYellow
                    : Constants.HexColorRed;

                blueprintStr = UIUtil.GetColoredText(bpColor, Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint).ToString()) + "/" + blueprints;
            }
        }

        DataUpgradeTimeText.text = timeStr;
        DataUpgradeCostText.text = moneyStr;
        DataBlueprintsText.text = blueprintStr;
    }

    private void RefreshRoomStats(Room room)
    {
        if (room == null)
        {
            return;
        }

        if (StatTreatmentTimeText == null ||
            StatIncomePerPatientText == null ||
            StatStoredMoneyText == null)
        {
            return;
        }

        // These are the room's current base values; RefreshRoomGains appends the next level's
        // changes afterwards.
        string upgradeTime = StringUtil.GetTimeString(room.BaseTreatmentTime);
        string treatmentIncome = room.BaseTreatmentIncome.ToString();
        string storageIncome = room.MaxStoredMoney.ToString();

        StatTreatmentTimeText.text = upgradeTime;
        StatIncomePerPatientText.text = treatmentIncome;
        StatStoredMoneyText.text = storageIncome;
    }

    private void RefreshRoomGains(Room currentRoom, RoomDefinition.RoomLevelDefinition nextLevel)
    {
        if (StatTreatmentTimeText == null ||
            StatIncomePerPatientText == null ||
            StatStoredMoneyText == null)
        {
            return;
        }

        string upgradeTimeGains = string.Empty;
        if (nextLevel != null && nextLevel.TimeReduction != 0)
        {
            // For certain levels, the upgrade time reduction is 0 which is then displayed as "-0s" - which doesn't make much sense - so it is skipped in this particular case
            int nextTimeReduction = Mathf.Abs(nextLevel.TimeReduction);
            string timeStr = StringUtil.GetTimeString(nextTimeReduction);
            upgradeTimeGains = UIUtil.GetColoredText(Constants.HexColorLightGreen, "-" + timeStr);
        }

        string treatmentIncomeGains = string.Empty;
        // Income and storage gains appear only when positive; zero or negative values add nothing.
        if (nextLevel != null && nextLevel.IncomeBonus > 0)
        {
            treatmentIncomeGains = UIUtil.GetColoredText(Constants.HexColorLightGreen, string.Format("+{0}", nextLevel.IncomeBonus));
        }

        string storageIncomeGains = string.Empty;
        if (nextLevel != null && nextLevel.StorageIncrease > 0)
        {
            storageIncomeGains = UIUtil.GetColoredText(Constants.HexColorLightGreen, string.Format("+{0}", nextLevel.StorageIncrease));
        }

        StatTreatmentTimeText.text += upgradeTimeGains;
        StatIncomePerPatientText.text += treatmentIncomeGains;
        StatStoredMoneyText.text += storageIncomeGains;
    }

    private void RefreshInstantFinishCostLabel(Room room)
    {
        if (InstantFinishCostLabel != null)
        {
            if (room.IsBeingUpgraded)
            {
                // The price is derived from the time remaining, and the label turns red when the
                // player cannot pay it in premium currency.
                var moneyCost = RoomManager.GetRoomInstantUpgradeCost(room.UpgradeTimer.TimeRemaining);
                string moneyCostStr = StringUtil.GetPremiumCostString(moneyCost);
                string color = PlayerProfile.CurrentPlayer.CanPay(moneyCost, Currency.Premium)
                    ? Constants.HexColorWhite
                    : Constants.HexColorRed;

                string coloredStr = string.Format(UIUtil.GetColoredText(color, moneyCostStr));
                InstantFinishCostLabel.text = coloredStr;
            }
            else
            {
                InstantFinishCostLabel.text = string.Empty;
            }
        }
    }

    private void RefreshUpgradeTimerLabel(Room room)
    {
        if (!room.IsBeingUpgraded)
        {
            return;
        }

        if (UpgradeProgressBar == null)
        {
            return;
        }

        // With 30 seconds left of a 120 second upgrade the bar is filled to 0.25, and it empties
        // as the upgrade proceeds.
        float total = RoomManager.GetRoomUpgradeTime(room.Level);
        float remaining = room.UpgradeTimer.TimeRemaining;

        string str = StringUtil.GetTimeString(remaining, true);
        float fillValue = remaining / total;

        UpgradeProgressBar.ChangeBarFill(fillValue);
        UpgradeProgressBar.ChangeText(str);
    }

    public void InstanFinishButtonClicked()
    {
        Room room = GameController.Instance.CurrentRoom;
        if (room == null)
        {
            return;
        }

        if (room.IsBeingUpgraded)
        {
            // The price is recomputed from the time remaining at the moment of the click; if Pay
            // fails, nothing else happens.
            var cost = RoomManager.GetRoomInstantUpgradeCost(room.UpgradeTimer.TimeRemaining);
            if (PlayerProfile.CurrentPlayer.Pay(cost, Currency.Premium))
            {
                // After a successful payment the upgrade finishes, two analytics events are sent,
                // the premium change is shown as a negative amount, and the panel is redrawn.
                room.FinishUpgrade();
                AnalyticsManager.SendOnlineAnalytics("D_InstantRoomUpgrade", AnalyticsManager.DiamondCostDictionary(cost));

                var parameters = EventDefinitions.CreatePurchaseParams(
                    "Construction",
                    "RoomUpgradeInstant",
                    room.RoomType.ToString(),
                    EventDefinitions.GetDiamondParams(cost)
                );

                AnalyticsManager.SendAlleTroBalanceChangeEvent(parameters);
                UIController.Instance.PlayerReceivedPremiumMoney(-cost);
                Refresh();
            }
        }
    }

    public void UpgradeButtonClicked()
    {
        Room room = GameController.Instance.CurrentRoom;

        if (room == null)
        {
            return;
        }

        if (!room.IsUpgradePossible())
        {
            return;
        }

        // Read before Upgrade is called, then passed to DoUpgrade for the experience reward and
        // the money shown.
        var nextLevel = room.GetNextUpgradeLevel();
        if (!room.CanAffordUpgrade())
        {
            var blueprints = room.GetUpgradeBlueprintCost();

            var itemCost = new Dictionary<WarehouseItemType, int> {
                { WarehouseItemType.Misc_Blueprint, blueprints }
            };

            // When the player cannot afford the upgrade, it is deferred to this dialog callback,
            // which calls Upgrade(false) and DoUpgrade with deductCost false, so that path shows
            // no regular money change.
            System.Action upgradeAction = delegate
            {
                if (room.Upgrade(false))
                {
                    DoUpgrade(room, nextLevel, false);
                }
            };

            Debug.Log("Show missing resources");
            GenericAdvisorDialog.Instance.ShowMissingResourcesDialog(
                room.GetUpgradeCost(),
                itemCost,
                upgradeAction,
                "Construction",
                "RoomUpgrade",
                room.RoomType.ToString()
            );
        }
        else
        {
            // When affordable, the upgrade runs at once with true, and DoUpgrade then shows the
            // next level's money cost as a negative amount.
            if (room.Upgrade(true))
            {
                DoUpgrade(room, nextLevel, true);
            }
        }
    }

    private void DoUpgrade(
        Room currentRoom,
        RoomDefinition.RoomLevelDefinition nextLevel,
        bool deductCost
    )
    {
        if (currentRoom == null || nextLevel == null)
        {
            return;
        }

        //give player exp
        var exp = currentRoom.GetUpgradeExpReward(nextLevel);
        PlayerProfile.CurrentPlayer.ReceiveExp(exp);

        // Experience goes to the profile first and is then reported to the UI; the money display
        // changes only when deductCost is true.
        UIController.Instance.PlayerReceivedExp(exp);

        if (deductCost)
        {
            var money = nextLevel.UpgradeCost;
            UIController.Instance.PlayerReceivedMoney(-money);
        }
    }

    /// <summary>
    /// Returns null for a null room; otherwise asks RoomDefinition for the level that follows the
    /// room's current one.
    /// </summary>
    private RoomDefinition.RoomLevelDefinition GetNextUpgradeLevel(Room room)
    {
        if (room == null)
        {
            return null;
        }

        return RoomDefinition.GetNextRoomLevel(room.RoomType, room.Level);
    }

    /// <summary>
    /// Shows or hides every named element and records the state, so FixedUpdate starts or stops
    /// redrawing.
    /// </summary>
    public void ToggleVisibility(bool show)
    {
        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show);
        }

        panelShown = show;
    }

    /// <summary>
    /// Redraws at once instead of waiting for the next physics step.
    /// </summary>
    public void OnShow()
    {
        panelShown = true;
        Refresh();
    }

    public void OnHide()
    {
        panelShown = false;
    }
}
