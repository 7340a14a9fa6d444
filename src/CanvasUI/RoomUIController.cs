/*
 * Keeps the selected room's details panel in step with that room by polling it every fixed step
 * while the panel is shown. Refresh reads GameController's current room and splits the view on one
 * test: a closed room whose construction timer is still running gets the construction panel with
 * progress and instant-finish price, and any other room gets the stats panel. The button handlers
 * hand the work to GameController or to other panels held by UIController, and hide this panel
 * when a move or a store succeeds. Polling starts only after ToggleVisibility(true), because that
 * call sets the flag FixedUpdate checks.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CanvasUI
{
    /// <summary>
    /// The details panel of the selected room: its name, level and state (construction timer, what
    /// it is doing), its treatment stats, stored money and queue. Its buttons open the upgrade,
    /// staff and queue panels, start moving or storing the room, or finish the construction for
    /// diamonds. While shown it follows the selected room and hides when no room is selected any more.
    /// </summary>
    public class RoomUIController : MonoBehaviour
    {
        public RoomQueueController QueueController;

        public TextMeshProUGUI RoomNameText;
        public TextMeshProUGUI RoomLevelText;
        public Image RoomIcon;
        public TextMeshProUGUI RoomDescriptionText;
        public TextMeshProUGUI RoomStatusText;

        public GameObject StatsPanel;
        public TextMeshProUGUI TreatmentTimeText;
        public TextMeshProUGUI IncomePerPatientText;
        public TextMeshProUGUI StoredMoneyText;
        public TextMeshProUGUI QueueLengthText;

        public GameObject ConstructionPanel;
        public LoaderBar ConstructionProgressBar;
        public TextMeshProUGUI InstantFinishCostText;

        public GameObject UpgradeButton;
        public GameObject StaffButton;
        public GameObject QueueButton;

        private bool panelShown;

        private void FixedUpdate()
        {
            // panelShown is set only by ToggleVisibility, so a panel activated some other way is
            // never polled.
            if (!panelShown || !GameLoopController.ShouldRunUpdate())
            {
                return;
            }

            // The panel closes itself once the selection is cleared or the game leaves the room
            // details state; going through ToggleVisibility also closes the queue panel.
            if (GameController.Instance.CurrentRoom == null || GameStateManager.Instance.CurrentGameState != GameState.RoomDetails)
            {
                ToggleVisibility(false);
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

            RefreshBasicInfo(room);

            // Worked out once so that both panels and the branch below agree on which view is
            // shown.
            bool underConstruction = IsUnderConstruction(room);
            if (ConstructionPanel != null)
            {
                ConstructionPanel.SetActive(underConstruction);
            }
            if (StatsPanel != null)
            {
                StatsPanel.SetActive(!underConstruction);
            }

            if (underConstruction)
            {
                RefreshConstruction(room);
            }
            else
            {
                RefreshStats(room);
            }

            // All three buttons need an open room; the staff button also needs at least one staff
            // slot and the queue button at least one queued person.
            if (UpgradeButton != null)
            {
                UpgradeButton.SetActive(room.IsRoomOpen && room.CanBeUpgraded());
            }
            if (StaffButton != null)
            {
                StaffButton.SetActive(room.IsRoomOpen && room.StaffSlots != null && room.StaffSlots.Count > 0);
            }
            if (QueueButton != null)
            {
                QueueButton.SetActive(room.IsRoomOpen && room.PersonQueue.Count > 0);
            }
        }

        private static bool IsUnderConstruction(Room room)
        {
            // A closed room with no timer, or with a finished timer, does not count as under
            // construction, so it gets the stats view even while still closed.
            return !room.IsRoomOpen && room.ConstructionTimer != null && !room.ConstructionTimer.HasFinished;
        }

        private void RefreshBasicInfo(Room room)
        {
            if (RoomNameText != null)
            {
                RoomNameText.text = room.GetName();
            }
            if (RoomLevelText != null)
            {
                RoomLevelText.text = room.GetDetails();
            }
            if (RoomIcon != null)
            {
                RoomIcon.sprite = RoomDefinition.GetRoomIcon(room.RoomType);
            }
            if (RoomDescriptionText != null)
            {
                RoomDescriptionText.text = room.GetLongDescription();
            }
            if (RoomStatusText != null)
            {
                RoomStatusText.text = GetStatusText(room);
            }
        }

        /// <summary>
        /// The first matching case wins: construction, then upgrade, then missing staff, then
        /// resting staff, and otherwise the room's short description.
        /// </summary>
        private static string GetStatusText(Room room)
        {
            if (IsUnderConstruction(room))
            {
                return LocalizationManager.GetText("ROOM_DESC_UNDERCONSTRUCTION_TEXT");
            }
            if (room.IsBeingUpgraded)
            {
                return LocalizationManager.GetText("ROOM_DESC_UPGRADING_TEXT");
            }
            if (room.RequiresStaff && !room.IsRoomActive)
            {
                return LocalizationManager.GetText("ROOM_DESC_NOSTAFF_TEXT");
            }

            // A rest time of zero or less means no staff is resting, so the status falls through
            // to the short description.
            float restTime = room.GetRemainingStaffRestTime();
            if (restTime > 0f)
            {
                return string.Format(LocalizationManager.GetText("ROOM_DESC_STAFFRESTING_TEXT"), StringUtil.GetTimeString(restTime));
            }
            return room.GetShortDescription();
        }

        private void RefreshConstruction(Room room)
        {
            float remaining = room.ConstructionTimer.TimeRemaining;
            if (ConstructionProgressBar != null)
            {
                // The bar fills by the elapsed share of the build time, while the text counts down
                // the time still left.
                ConstructionProgressBar.ChangeBarFill(room.ConstructionTimer.TimeElapsedRatio);
                ConstructionProgressBar.ChangeText(StringUtil.GetTimeString(remaining, true));
            }

            if (InstantFinishCostText != null)
            {
                int cost = room.InstantConstructionCost;
                // Red marks a price the player cannot cover in premium currency, but the button
                // still calls FinishInstantConstruction.
                string color = PlayerProfile.CurrentPlayer.CanPay(cost, Currency.Premium)
                    ? Constants.HexColorWhite
                    : Constants.HexColorRed;
                InstantFinishCostText.text = UIUtil.GetColoredText(color, StringUtil.GetPremiumCostString(cost));
            }
        }

        private void RefreshStats(Room room)
        {
            if (TreatmentTimeText != null)
            {
                TreatmentTimeText.text = StringUtil.GetTimeString(room.GetTotalTreatmentTime());
            }
            if (IncomePerPatientText != null)
            {
                IncomePerPatientText.text = room.GetTotalIncomePerTreatment().ToString();
            }
            if (StoredMoneyText != null)
            {
                // Stored money is shown against its cap, for example "120 / 500".
                StoredMoneyText.text = string.Format("{0} / {1}", room.StoredMoney, room.GetMaxStoredMoney());
            }
            if (QueueLengthText != null)
            {
                QueueLengthText.text = room.PersonQueue.Count.ToString();
            }
        }

        #region Buttons

        public void UpgradeButtonClicked()
        {
            UIController.Instance.RoomUpgradeUIController.ToggleVisibility(true);
            UIController.Instance.RoomUpgradeUIController.Refresh();
        }

        public void StaffButtonClicked()
        {
            UIController.Instance.RoomStaffUIController.Refresh(0);
            UIController.Instance.RoomStaffUIController.ToggleVisibility(true);
        }

        public void QueueButtonClicked()
        {
            QueueController.ToggleVisibility(true);
        }

        public void MoveButtonClicked()
        {
            Room room = GameController.Instance.CurrentRoom;
            // The panel hides and the UI state is updated only when BeginItemMovement accepts the
            // room.
            if (room != null && GameController.Instance.BeginItemMovement(room))
            {
                ToggleVisibility(false);
                UIController.Instance.UpdateUIState();
            }
        }

        public void StoreButtonClicked()
        {
            // As with moving, the panel stays open when StoreCurrentRoom returns false.
            if (GameController.Instance.StoreCurrentRoom())
            {
                ToggleVisibility(false);
                UIController.Instance.UpdateUIState();
            }
        }

        public void InstantFinishButtonClicked()
        {
            Room room = GameController.Instance.CurrentRoom;
            // Taps are ignored unless a room is selected and still being built, so
            // FinishInstantConstruction is only called for such a room.
            if (room == null || !IsUnderConstruction(room))
            {
                return;
            }

            if (room.FinishInstantConstruction())
            {
                // Redrawing at once lets the stats view replace the construction view without
                // waiting for the next fixed step.
                Refresh();
            }
        }

        public void CloseButtonClicked()
        {
            UIController.Instance.HideAllUIElements();
        }

        #endregion

        public void ToggleVisibility(bool show)
        {
            // Set before Refresh, so FixedUpdate starts or stops polling from this call on.
            panelShown = show;
            if (show)
            {
                Refresh();
            }
            else if (QueueController != null)
            {
                // The queue panel is opened from this one, so it is closed along with it.
                QueueController.ToggleVisibility(false);
            }

            // The UIElement on this object shows or hides the panel itself.
            UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
        }
    }
}
