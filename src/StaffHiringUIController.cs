using System.Collections.Generic;
using DoozyUI;
using AlleTro.Analytics;
using UnityEngine;

/// <summary>
/// Controls the staff hiring UI that manages the UI functionality for buying new staff members
/// </summary>
public class StaffHiringUIController : MonoBehaviour
{
    /// <summary>
    /// Codes for the kinds of hires to show
    /// </summary>
    PersonType currentHiringMode;

    private static readonly string[] DoozyUIElements = new string[]
    {
        "hiring_list_panel",
        "hiring_list_mask"
    };

    /// <summary>
    /// Parent transform for the selection buttons
    /// </summary>
    public GameObject HiringListParentPanel;

    /// <summary>
    /// Parent UI element for showing the hiring list
    /// </summary>
    public GameObject HireContent;

    /// <summary>
    /// Parent UI element for showing that nobody is available to hire
    /// </summary>
    public GameObject EmptyHiringListContent;

    public Transform RefreshCard;

    public TabButtonGroupController TabController;

    /// <summary>
    /// Buttons for selecting which staff member to hire
    /// </summary>
    private List<StaffHiringListItem> StaffHireSelectionButtons;

    /// <summary>
    /// Label used to inform the player about the current hiring mode
    /// </summary>
    public TMPro.TextMeshProUGUI HiringTitleLabel;

    /// <summary>
    /// Label showing the time remaining until the hiring list refreshes with new staff members
    /// </summary>
    public TMPro.TextMeshProUGUI ListRefreshTimeLabel;

    /// <summary>
    /// Label showing the cost in diamonds to instantly refresh the hiring list
    /// </summary>
    public TMPro.TextMeshProUGUI InstantRefreshListCostLabel;

    /// <summary>
    /// Staff selected panel for showing more info about the staff member
    /// </summary>
    public StaffHireSelectionPanel StaffSelectedPanel;

    private RoomStaffSlot currentSlot = null;

    /// <summary>
    /// Staff hiring list UI element currently selected for inspection
    /// </summary>
    private StaffHiringListItem currentSelectedItem;

    private bool initialized;

    private void Init()
    {
        if (initialized)
        {
            return;
        }

        StaffHireSelectionButtons = new List<StaffHiringListItem>();

        System.Action<StaffContainer> OnSelectAction = HireListItemClicked;

        for (int i = 0; i < HossimSettings.HiringListDoctors; i++)
        {
            GameObject buttonObj = Instantiate(ResourcesManager.Instance.HiringListItemPrefab, HiringListParentPanel.transform.position, Quaternion.identity);
            buttonObj.transform.SetParent(HiringListParentPanel.transform, false);
            StaffHiringListItem button = buttonObj.GetComponent<StaffHiringListItem>();
            StaffHireSelectionButtons.Add(button);
        }

        RefreshCard.SetAsLastSibling();

        StaffSelectedPanel.AddOnClickAction(OnSelectAction);

        initialized = true;

    }

    private void Awake()
    {
        Init();
    }

    private void FixedUpdate()
    {
        RefreshInstantTimeAndCostLabels();

        RefreshPanels();
    }

    private void  RefreshInstantTimeAndCostLabels()
    {
        // if this panel is turned off, no one cares
        if (!ListRefreshTimeLabel.gameObject.activeInHierarchy)
        {
            return;
        }

        // show the time remaining until next refresh
        if (ListRefreshTimeLabel != null)
        {
            string refreshRemainingTimeText = StringUtil.GetTimeString(StaffHiringManager.RefreshTimer.TimeRemaining, true);
            ListRefreshTimeLabel.text = string.Format(LocalizationManager.GetText("UI_HIRINGLIST_LISTREFRESHESIN_TEXT"), refreshRemainingTimeText);
        }

        // show the cost to instantly refreh the list
        if (InstantRefreshListCostLabel != null)
        {
            int premiumCost = HossimSettings.InstantStaffListRefreshCost;
            bool canInstantRefresh = PlayerProfile.CurrentPlayer.CanPay(premiumCost, Currency.Premium);
            string color = canInstantRefresh ? Constants.HexColorWhite : Constants.HexColorRed;
            string refreshCost = UIUtil.GetColoredText(color, premiumCost.ToString());
            InstantRefreshListCostLabel.text = refreshCost;
        }
    }

    // summary: the UI gets updated while the hiring panel is open according to what the current hiring
    // mode is
    private void Refresh()
    {
        RefreshPanels();

        RefreshStaffSelectionList();

        RefreshSelectedStaff();

        RefreshTitle();
    }

    private void RefreshTitle()
    {
        // indicate which kind of staff we are hiring for
        if (HiringTitleLabel != null)
        {
            string hireHeadlineText = LocalizationManager.GetText("UI_HIRINGLIST_HIRINGLIST_HEADLINE");
            string hireFromText = string.Empty;
            if (currentHiringMode == PersonType.Doctor)
            {
                hireFromText = LocalizationManager.GetText("PERSON_TYPE_DOCTOR_PLURAL");
            }
            else if (currentHiringMode == PersonType.Nurse)
            {
                hireFromText = LocalizationManager.GetText("PERSON_TYPE_NURSE_PLURAL");
            }
            else if (currentHiringMode == PersonType.Handyman)
            {
                hireFromText = LocalizationManager.GetText("PERSON_TYPE_HANDYMAN_PLURAL");
            }

            HiringTitleLabel.text = hireHeadlineText + " - " + hireFromText;
        }
    }

    private void RefreshSelectedStaff()
    {
        if (currentSelectedItem != null)
        {
            currentSelectedItem.Deselect();
        }

        if (CurrentHiringList.Count > 0)
        {
            // select the first staff member in our hiring list
            currentSelectedItem = StaffHireSelectionButtons[0];
            currentSelectedItem.Select();
        }
        else
        {
            currentSelectedItem = null;
            StaffSelectedPanel.Close();
        }
    }

    /// <summary>
    /// Updates the "special panels" (empty list panel, etc.)
    /// </summary>
    private void RefreshPanels()
    {
        // show hiring list if we have people to hire, show the "empty" list information otherwise
        if (CurrentHiringList.Count > 0 && !HireContent.activeSelf)
        {
            HireContent.SetActive(true);
            EmptyHiringListContent.SetActive(false);
        }
        else if (CurrentHiringList.Count == 0 && !EmptyHiringListContent.activeSelf)
        {
            HireContent.SetActive(false);
            EmptyHiringListContent.SetActive(true);
        }
    }

    /// <summary>
    /// Updates the staff selection buttons with the staff members currently available for purchase
    /// </summary>
    private void RefreshStaffSelectionList()
    {
        // first set the staff selection buttons as all inactive
        for (int i = 0; i < StaffHireSelectionButtons.Count; i++)
        {
            StaffHiringListItem item = StaffHireSelectionButtons[i];
            item.gameObject.SetActive(false);
        }

        List<StaffContainer> hiringList = CurrentHiringList;
        if (hiringList == null)
        {
            return;
        }

        // set up an active button for each staff member in the list
        for (int i = 0; i < hiringList.Count && i < StaffHireSelectionButtons.Count; i++)
        {
            StaffContainer staffCont = hiringList[i];
            StaffHiringListItem item = StaffHireSelectionButtons[i];
            item.Init(staffCont);
            item.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called when a hiring list item has been clicked
    /// Tries to hire the staff member and returns to the room staff selection on success
    /// </summary>
    /// <param name="staffCont">Staff container that was hired</param>
    public void HireListItemClicked(StaffContainer staffCont)
    {
        if (staffCont == null)
        {
            return;
        }

        if (TryToHire(staffCont))
        {
            StaffHiringManager.HireStaff(staffCont);
            Refresh();

            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);

            ToggleVisibility(false);

            ReturnToRoomStaffSelection();
        }
        else  if (InactiveStaffLimitReached())
        {
            string hiringListFullText = LocalizationManager.GetText("UI_HIRINGLIST_TOOMANYHIRED_MESSAGE");
            UIController.Instance.ShowInfoMessage(hiringListFullText);
        }
        else
        {
            string notEnoughMoneyText = LocalizationManager.GetText("NO_MONEY_INFO_TEXT");
            UIController.Instance.ShowInfoMessage(notEnoughMoneyText);
        }
    }

    /// <summary>
    /// Returns whether the staff member can be hired or not
    /// </summary>
    /// <param name="container">Staff container that would be hired</param>
    /// <returns>True if the staff member can be hired, false otherwise</returns>
    private bool TryToHire(StaffContainer container)
    {
        // shouldn't happen but just in case
        if (container == null)
        {
            return false;
        }

        // check if we have space in the staff members list
        if (InactiveStaffLimitReached())
        {
            return false;
        }
            
        int staffCost = container.GetStaffCost();
        Currency currencyType = container.GetStaffCurrency();
        // we successfully hired a new staffer, nice!
        if (PlayerProfile.CurrentPlayer.Pay(staffCost, currencyType))
        {
            UIController.Instance.PlayerReceivedMoney(-staffCost);

            var @params = EventDefinitions.CreatePurchaseParams(
                "Staff",
                "StaffHire",
                container.PersonType.ToString(),
                EventDefinitions.GetCurrencyParams(staffCost, currencyType));

            AnalyticsManager.SendAlleTroBalanceChangeEvent(@params);

            return true;
        }

        return false;
    }

    private bool InactiveStaffLimitReached()
    {
        if (CurrentInactiveStaffList == null)
        {
            return true;
        }

        int listSize = CurrentInactiveStaffList.Count;

        return listSize >= HossimSettings.MaxNumberOfInactiveStaff;
    }

    /// <summary>
    /// Called when the player clicks on the instant refresh hiring list button
    /// </summary>
    public void InstantRefreshListButtonClicked()
    {
        int cost = HossimSettings.InstantStaffListRefreshCost;
        if (PlayerProfile.CurrentPlayer.Pay(cost, Currency.Premium))
        {
            StaffHiringManager.GenerateNewHiringLists();
            Refresh();
            UIController.Instance.PlayerReceivedPremiumMoney(-cost);

            var @params = EventDefinitions.CreatePurchaseParams(
                "Staff",
                "StaffListRefresh",
                string.Empty,
                EventDefinitions.GetDiamondParams(cost));

            AnalyticsManager.SendAlleTroBalanceChangeEvent(@params);
        }
    }

    /// <summary>
    ///  Called when the player clicks on a button to view another type of hiring list
    /// </summary>
    /// <param name="personType">Enum code identifying the kind of hiring mode the player wants to see</param>
    public void ChangeHiringListButtonClicked(int personType)
    {
        try
        {
            ChangeHiringMode((PersonType)personType);
            TabController.TabButtonClicked(GetTabButtonIndex((PersonType)personType));
        }
        catch (System.InvalidCastException ice)
        {
            Debug.LogError("Bad hiring mode code passed : " + personType);
            Debug.LogError(ice.StackTrace);
        }
    }

    /// <summary>
    /// Shows a list of hireable staff for the given slot: automatically sets up the type of person to hire and sets the UI to the correct
    /// person list
    /// </summary>
    /// <param name="slot">Room staff slot to hire for</param>
    public void ShowHiringListForSlot(RoomStaffSlot slot)
    {
        if (slot == null)
        {
            return;
        }

        currentSlot = slot;
        ChangeHiringMode(slot.GetStaffMemberType());
        TabController.TabButtonClicked(GetTabButtonIndex(slot.GetStaffMemberType()));
    }

    /// <summary>
    /// Refreshes the panel to reflect the currently selected hiring mode
    /// </summary>
    /// <param name="personType">Kind of staff to hire</param>
    private void ChangeHiringMode(PersonType personType)
    {
        currentHiringMode = personType;
        Refresh();
    }
    
    /// <summary>
    /// Called when the panel is shown
    /// </summary>
    public void OnShow()
    {
        Refresh();
    }

    public void ReturnToRoomStaffSelection()
    {
        if (currentSlot != null)
        {
            GameController.Instance.DetailsTapped(currentSlot.Room);
        }

        UIController.Instance.RoomStaffUIController.Refresh(0);
        UIController.Instance.RoomStaffUIController.ChangeTabUnassignedStaffList();
        UIController.Instance.RoomStaffUIController.ToggleVisibility(true);
    }

    /// <summary>
    /// Toggles the visibility of the StaffHiringUIController controller
    /// </summary>
    public void ToggleVisibility(bool show)
    {
        for (int i = 0; i < StaffHiringUIController.DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(StaffHiringUIController.DoozyUIElements[i], show, false);
        }
    }

    /// <summary>
    /// Selects a staff member to inspect, and deselects the previously selected staff member if any
    /// </summary>
    /// <param name="container">Container with the staff member current data</param>
    /// <param name="listItem">Button representing the staff member in the UI</param>
    public void SelectStaff(StaffContainer container, StaffHiringListItem listItem)
    {
        if (currentSelectedItem != null && currentSelectedItem != listItem)
        {
            currentSelectedItem.Deselect();
        }

        currentSelectedItem = listItem;
        StaffSelectedPanel.Open(container);
    }

    /// <summary>
    /// From the hiring mode currently set, returns the current hiring list
    /// </summary>
    private List<StaffContainer> CurrentHiringList
    {
        get
        {
            if (currentHiringMode == PersonType.Doctor)
            {
                return StaffHiringManager.DoctorSelection;
            }
            else if (currentHiringMode == PersonType.Nurse)
            {
                return StaffHiringManager.NurseSelection;
            }
            // handyman case
            else
            {
                return StaffHiringManager.HandymanSelection;
            }
        }
    }

    private List<Staff> CurrentInactiveStaffList
    {
        get
        {
            return StaffManager.Instance.GetInactiveStaffMembersOfType(currentHiringMode);
        }
    }

    private int GetTabButtonIndex(PersonType personType)
    {
        switch (personType)
        {
            case PersonType.Doctor:
                return 0;
            case PersonType.Nurse:
                return 1;
            case PersonType.Handyman:
                return 2;
            default:
                return -1;
        }
    }
}
