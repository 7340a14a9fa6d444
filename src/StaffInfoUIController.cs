/// <summary>
/// Info dialog of the staff member selected in the hospital: the staff details with equipment
/// slots, and the fire and rest buttons.
/// </summary>
public class StaffInfoUIController : UISingleton<StaffInfoUIController>
{
    /// <summary>
    /// These dialog elements are always shown or hidden together by ToggleVisibility.
    /// </summary>
    private static readonly string[] DoozyUIElements = new string[]
    {
        "staff_info_dialog",
        "staff_info_mask"
    };

    public StaffListSelectionPanel StaffInfoPanel;
    public EquippableItemsListPanel EquippableItemsPanel;

    private Staff currentStaff;

    protected override void Init()
    {
        base.Init();

        // Equipping an item re-reads the current person, so the panel shows the changed equipment.
        StaffInfoPanel.AddEquipAction(slotItem => Refresh());
        // Tapping an equipment slot fills the equippable items panel for that slot.
        StaffInfoPanel.AddEquipmentSlotClickAction(slotItem => EquippableItemsPanel.Refresh(slotItem));
    }

    private void FixedUpdate()
    {
        // While a staff member is shown, the panel is redrawn on each fixed step the game loop
        // allows, so changing values stay current.
        if (currentStaff != null && GameLoopController.ShouldRunUpdate())
        {
            StaffInfoPanel.Refresh(currentStaff);
        }
    }

    public void Refresh()
    {
        // If the current person is not staff, this becomes null and the per-step redraws stop.
        currentStaff = GameController.Instance.CurrentPerson as Staff;
        StaffInfoPanel.Refresh(currentStaff);
    }

    public void FireButtonClicked()
    {
        // The callback closes the dialog and returns the game to idle once the firing goes
        // through.
        StaffUIHelpers.FireButtonClicked(currentStaff, () =>
        {
            ToggleVisibility(false);
            GameController.Instance.RevertToIdle();
            UIController.Instance.UpdateUIState();
        });
    }

    public void RestButtonClicked()
    {
        StaffUIHelpers.RestButtonClicked(currentStaff);
        Refresh();
    }

    public void ToggleVisibility(bool show)
    {
        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show, false);
        }

        if (show)
        {
            Refresh();
        }
        else
        {
            // Clearing the staff member stops FixedUpdate redraws while the dialog is hidden.
            currentStaff = null;
            if (EquippableItemsPanel != null)
            {
                EquippableItemsPanel.ToggleVisibility(false);
            }
        }
    }
}
