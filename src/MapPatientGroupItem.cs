/*
 * Map pin for a patient group offered by the city. Its sibling position selects the group, and on
 * each FixedUpdate it checks the group and fills its card when the card is shown. The send button
 * takes the group's price in regular currency and sends a group request through the special
 * patient generator.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapPatientGroupItem : CityMapPin
{
    [SerializeField]
    GameObject DisplayObject;

    [SerializeField]
    TextMeshProUGUI PriceText;

    [SerializeField]
    TextMeshProUGUI CountText;

    [SerializeField]
    TextMeshProUGUI CountDescText;

    [SerializeField]
    TextMeshProUGUI ArrivesInText;

    [SerializeField]
    Image GroupPortrait;

    [SerializeField]
    TextMeshProUGUI GroupName;

    private int groupIndex;
    /// <summary>
    /// Looked up from the manager on every access, so it reflects the current group for this index
    /// and may be null.
    /// </summary>
    private CityPatientGroup patientGroup { get { return CityPatientGroupManager.Instance.GetPatientGroup(groupIndex); } }
    private SpecialPatientGenerator patientGenerator { get { return SpecialPatientGenerator.GetGenerator(PatientClass.Special); } }

    public void Awake()
    {
        // The group index is the pin's position among its siblings, so reordering pins in the
        // hierarchy changes which group each one shows.
        groupIndex = this.transform.GetSiblingIndex();
        ToggleVisibility(false);
    }
    private void FixedUpdate()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        Refresh();
    }

    public void Refresh()
    {
        if (patientGroup == null)
        {
            ToggleVisibility(false);
            return;
        }
        // Labels are written only while the card is hidden. Once the card is shown, later calls
        // leave the labels as they are until the item is hidden again, for example when the group
        // becomes null.
        if (!IsVisible())
        {
            RefreshIllnesses(patientGroup);
            ToggleVisibility(true);
            RefreshPrice(patientGroup);
            RefreshCount(patientGroup);
            RefreshArrivalTime(patientGroup);
        }
    }

    private void RefreshPrice(CityPatientGroup group)
    {
        if (PriceText != null)
        {
            string text = group.GetPrice() + " " + UIUtil.GetInlineIcon(UIUtil.IconType.Coin);
            PriceText.text = text;
        }
    }

    private void RefreshIllnesses(CityPatientGroup group)
    {
        if (group == null)
        {
            return;
        }

        // Only the first illness type sets the portrait and name, so a group is expected to have
        // at least one.
        IllnessType type = group.IllnessTypes[0];
        if (GroupPortrait != null)
        {
            GroupPortrait.sprite = ResourcesManager.Instance.GetIllnessPortrait(type);
        }

        if (GroupName != null)
        {
            GroupName.text = IllnessManager.GetIllnessByType(type).Name;
        }
    }

    private void RefreshCount(CityPatientGroup group)
    {
        if (group == null)
        {
            return;
        }

        int count = group.GroupCount;
        if (CountText != null)
        {
            CountText.text = count.ToString();
        }
        if (CountDescText != null)
        {
            string message = LocalizationManager.GetText("UI_EVENTS_SEND_AMBULANCE_GROUP_TEXT");
            string text = string.Format(message, count);
            CountDescText.text = text;
        }
    }

    private void RefreshArrivalTime(CityPatientGroup group)
    {
        if (group != null)
        {
            if (ArrivesInText != null)
            {
                string timeString = StringUtil.GetTimeString(group.ReturnTime);
                ArrivesInText.text = timeString;
            }
        }
    }

    public void ToggleVisibility(bool show)
    {
        // Skipping SetActive when the state already matches avoids repeating activation calls on
        // every physics step.
        if (DisplayObject != null && (DisplayObject.activeSelf != show))
        {
            DisplayObject.SetActive(show);
        }
    }

    public bool IsVisible()
    {
        if (DisplayObject != null)
        {
            return DisplayObject.activeSelf;
        }
        // Without a display object the item counts as hidden, so Refresh writes its labels on
        // every call.
        return false;
    }

    public void OnSendButtonClick()
    {
        if (!patientGenerator.AvailableSlots())
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("UI_CITY_SPECIAL_PATIENT_NO_AMBULANCES"));
            CityMapPin.SelectedItem = null;
            return;
        }

        // Payment is taken before the group is fetched again. A failed payment returns without any
        // message from this method.
        bool paid = PlayerProfile.CurrentPlayer.Pay(patientGroup.GetPrice(), Currency.Regular);
        if (!paid)
        {
            return;
        }

        CityPatientGroup group = CityPatientGroupManager.Instance.GetPatientGroup(groupIndex, true);
        if (group != null)
        {
            CityPatientGroupManager.Instance.InitNewPatientGroupTimer();
            patientGenerator.SendGroupRequest(group);
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("UI_EVENTS_AMBULANCE_SENT_FOR_GROUP"));
        }
    }
}
