/*
 * Runs the staff panel for one staff slot of the current room. Refresh stores the slot index and
 * slot, shows the slot's staff in AssignedStaffPanel, rebuilds the list of unassigned staff of the
 * slot's type and shows the panel. The list buttons are pooled: new ones come from the prefab only
 * when the list is longer than the pool, and surplus ones are hidden. Tapping a staff button swaps
 * that staff member into the stored slot, then refreshes and switches to the assigned tab.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Staff panel of the selected room: one tab shows the staff member in the chosen staff slot, the
/// other the unassigned staff of the slot's type, one button each. Tapping a staff button assigns
/// that staff member to the slot (replacing the one in it); the hire button opens the hiring list
/// for the slot.
/// </summary>
public class StaffSelectionUIController : MonoBehaviour
{
    /// <summary>
    /// These named UI elements are always shown or hidden together by ToggleVisibility.
    /// </summary>
    private static readonly string[] DoozyUIElements = new string[]
    {
        "room_staff_panel",
        "room_staff_mask"
    };

    /// <summary>
    /// Tab indices passed to TabController and compared in ChangeTab to pick the visible content.
    /// </summary>
    private const int AssignedStaffTab = 0;
    private const int UnassignedStaffTab = 1;

    public TabButtonGroupController TabController;
    public GameObject AssignedStaffContent;
    public GameObject UnassignedStaffContent;
    public StaffListSelectionPanel AssignedStaffPanel;
    public GameObject StaffButtonsParent;
    public GameObject StaffButtonPrefab;
    public GameObject EmptyStaffListContent;

    /// <summary>
    /// The pool only grows; buttons past the current list length are deactivated rather than
    /// destroyed.
    /// </summary>
    private readonly List<GameObject> staffButtons = new List<GameObject>();
    private int currentSlotIndex;
    private RoomStaffSlot currentSlot;

    public void Refresh(int slotIndex)
    {
        currentSlotIndex = slotIndex;
        Room room = GameController.Instance.CurrentRoom;
        currentSlot = room != null ? room.GetStaffSlotAt(slotIndex) : null;
        // When there is no room or no slot at the index, the panel is left as it was and
        // currentSlot stays null, so staff button taps then do nothing.
        if (currentSlot == null)
        {
            return;
        }

        AssignedStaffPanel.Refresh(currentSlot.Staff);
        RefreshUnassignedStaffList();
        ToggleVisibility(true);
    }

    private void RefreshUnassignedStaffList()
    {
        // Only staff with no room who are not fired are listed.
        List<Staff> staffList = StaffManager.Instance.GetInactiveStaffMembersOfType(currentSlot.GetStaffMemberType());

        for (int i = 0; i < staffList.Count; i++)
        {
            // With 2 pooled buttons and 5 staff, three buttons are instantiated. If the list later
            // has 1 entry, buttons 1 to 4 are hidden.
            if (i >= staffButtons.Count)
            {
                staffButtons.Add(Instantiate(StaffButtonPrefab, StaffButtonsParent.transform, false));
            }
            InitStaffButton(staffButtons[i], staffList[i]);
        }

        for (int i = staffList.Count; i < staffButtons.Count; i++)
        {
            staffButtons[i].SetActive(false);
        }

        if (EmptyStaffListContent != null)
        {
            EmptyStaffListContent.SetActive(staffList.Count == 0);
        }
    }

    private void InitStaffButton(GameObject buttonObj, Staff staff)
    {
        Transform child = buttonObj.transform.FindDeepChild("Name");
        if (child != null && child.GetComponent<TextMeshProUGUI>() != null)
        {
            child.GetComponent<TextMeshProUGUI>().text = staff.GetName();
        }

        child = buttonObj.transform.FindDeepChild("Portrait");
        if (child != null && child.GetComponent<Image>() != null)
        {
            child.GetComponent<Image>().sprite = staff.GetPortrait();
        }

        Button button = buttonObj.GetComponent<Button>();
        if (button != null)
        {
            // Pooled buttons keep their old listeners, so they are cleared first; otherwise one
            // tap would also assign the staff member the button showed before.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => StaffSelectionButtonClicked(staff));
        }

        buttonObj.SetActive(true);
    }

    public void StaffSelectionButtonClicked(Staff staff)
    {
        if (staff == null || currentSlot == null)
        {
            return;
        }

        // The current occupant leaves the room first, so the slot is free before the new staff
        // member is assigned to it.
        if (currentSlot.Staff != null)
        {
            currentSlot.Staff.RemoveFromRoom();
        }

        staff.AssignToRoom(currentSlot.Room, currentSlot);
        AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);

        // Refreshing with the stored index re-reads the slot, so the panel shows the new occupant
        // and the list no longer offers them.
        Refresh(currentSlotIndex);
        ChangeTab(AssignedStaffTab);
        TutorialActionManager.StaffAssigned();
    }

    public void HireButtonClicked()
    {
        // The slot is passed to the hiring controller, which opens the hiring list for it after
        // this panel is hidden.
        RoomStaffSlot slot = currentSlot;
        ToggleVisibility(false);
        UIController.Instance.StaffHiringUIController.ToggleVisibility(true);
        UIController.Instance.StaffHiringUIController.ShowHiringListForSlot(slot);
    }

    public void ChangeTabUnassignedStaffList()
    {
        ChangeTab(UnassignedStaffTab);
    }

    private void ChangeTab(int tabIndex)
    {
        if (TabController != null)
        {
            TabController.TabButtonClicked(tabIndex);
        }

        // The contents are switched here directly, so the tabs change even without a
        // TabController.
        AssignedStaffContent.SetActive(tabIndex == AssignedStaffTab);
        UnassignedStaffContent.SetActive(tabIndex == UnassignedStaffTab);
    }

    public void ToggleVisibility(bool show)
    {
        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show, false);
        }
    }
}
