/// <summary>
/// Runs the staff overview. Doctors, handymen and nurses are listed by type from StaffManager, and
/// selecting an entry fills the info panel and targets the video action button at that staff
/// member. Choosing a type reloads the list and selects index 0. Showing the panel always starts on
/// doctors. Init registers equip and slot-click callbacks with the info panel. Equipping refreshes
/// the info, reloads the list view and adds achievement progress. The booster slot object is
/// created in Start and reinitialized for the selected staff member on each click.
/// </summary>
public class StaffPanelController : UISingleton<StaffPanelController>
{
    /// <summary>
    /// Element names passed to UIUtil.ShowHideUiElement by ToggleVisibility.
    /// </summary>
    private static string[] DoozyUIElements = new string[]
    {
        "staff_overview_list_dialog",
        "staff_list_mask",
        "room_info_equipment_card",
    };

    #region Editor

    public StaffListSelectionPanel  SelectedStaffInfoPanel;
    public StaffListController      StaffListController;
    public EquippableItemsListPanel     EquippableItemsPanel;
    #endregion

    #region Fields

    /// <summary>
    /// The person type whose staff are listed. Only the Show*ButtonClicked handlers set it.
    /// </summary>
    private PersonType currentListMode;

    public EquipmentSlotUIItem BoosterSlotUIItem;
    private StaffBoosterSlot   boosterSlot;
    #endregion

    /// <summary>
    /// Not stored. It is read from StaffListController on each use, so it follows every
    /// SetSelectedIndex call.
    /// </summary>
    private Staff selectedStaff
    {
        get
        {
            return StaffListController.GetSelectedStaff();
        }
    }

    protected override void Init()
    {
        base.Init();

        // Callbacks are registered once, so later slot clicks and equips come back to this panel.
        SelectedStaffInfoPanel.AddEquipAction(EquipAction);
        SelectedStaffInfoPanel.AddEquipmentSlotClickAction(EquipmentSlotClicked);
    }

    private void Start()
    {
        boosterSlot = new StaffBoosterSlot();
    }

    public void RefreshStaffList()
    {
        var staffList = GetDisplayedStaffList();
        if (staffList == null)
        {
            // A null list leaves the current list data unchanged.
            return;
        }

        StaffListController.ReloadData(staffList);
    }

    /// <summary>
    /// Gets the staff list.
    /// </summary>
    /// <returns></returns>
    System.Collections.Generic.List<Staff> GetDisplayedStaffList()
    {
        return StaffManager.Instance.GetStaffMembersOfType(currentListMode);
    }

    private void SelectFirstAndRefresh()
    {
        RefreshStaffList();
        // After a reload, selection moves to the first entry.
        StaffListItemClicked(0);
    }

    public void StaffListItemClicked(int listIndex)
    {
        // Closes the equippable items panel and clears the video button's target before the
        // selection changes.
        DeselectCurrentItem();
        StaffListController.SetSelectedIndex(listIndex);
        // Runs after SetSelectedIndex, so selectedStaff already returns the new entry.
        SelectedStaffInfoPanel.Refresh(selectedStaff);
        StaffStatsVideoActionButton.SetTargetedStaff(selectedStaff);
    }

    private void EquipmentSlotClicked(EquipmentSlotUIItem slotItem)
    {
        EquippableItemsPanel.Refresh(slotItem);
    }

    private void EquipAction(EquipmentSlotUIItem slotItem)
    {
        SelectedStaffInfoPanel.Refresh(selectedStaff);
        StaffListController.ReloadView();

        AchievementsManager.Instance.AddProgress(AchievementType.EquipStaff);
    }

    public void BoosterSlotClicked()
    {
        if (BoosterSlotUIItem == null)
        {
            return;
        }

        // The same slot object is reinitialized for the currently selected staff member on every
        // click.
        boosterSlot.Init(selectedStaff);
        BoosterSlotUIItem.Init(boosterSlot);

        EquippableItemsPanel.Refresh(BoosterSlotUIItem);
    }

    #region OnClicks

    public void ShowDoctorsButtonClicked()
    {
        currentListMode = PersonType.Doctor;
        SelectFirstAndRefresh();
    }

    public void ShowHandymenButtonClicked()
    {
        currentListMode = PersonType.Handyman;
        SelectFirstAndRefresh();
    }

    public void ShowNursesButtonClicked()
    {
        currentListMode = PersonType.Nurse;
        SelectFirstAndRefresh();
    }

    public void FireButtonClicked()
    {
        System.Action onFireAction = () =>
        {
            RefreshStaffList();
            // After firing, the list reloads and selection moves one entry up. For example, index
            // 3 becomes 2.
            StaffListItemClicked(StaffListController.GetSelectedIndex() - 1);
        };
        StaffUIHelpers.FireButtonClicked(selectedStaff, onFireAction);


    }

    public void RestButtonClicked()
    {
        StaffUIHelpers.RestButtonClicked(selectedStaff);
        // The info panel is redrawn right after the rest action.
        SelectedStaffInfoPanel.Refresh(selectedStaff);
    }

    #endregion

    public void GoToCurrentStaffButtonClicked()
    {
        if (selectedStaff != null)
        {
            GeneralUIHelpers.SelectPerson(selectedStaff);
            // Selects the staff member in the world, then closes the panel.
            ToggleVisibility(false);
        }
    }

    public void ToggleVisibility(bool show)
    {
        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show, false);
        }
        if (show)
        {
            OnShow();
        }
    }
    public void OnShow()
    {
        // Showing the panel always opens on the doctors list with its first entry selected.
        ShowDoctorsButtonClicked();
    }

    private void DeselectCurrentItem()
    {
        if (EquippableItemsPanel != null)
        {
            EquippableItemsPanel.ToggleVisibility(false);
        }
        StaffStatsVideoActionButton.SetTargetedStaff(null);
    }

}
