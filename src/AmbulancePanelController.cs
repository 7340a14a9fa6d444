using System.Collections.Generic;
using TMPro;

/// <summary>
/// Panel of the ambulances (or helicopters): the state of each vehicle slot - ready, out collecting
/// with the time until it returns, refuelling, or carrying a patient now in the hospital - and the
/// button to the city map, where patients are sent for.
/// </summary>
public class AmbulancePanelController : AmbulanceUIController
{
    public TextMeshProUGUI TitleText;
    public List<TextMeshProUGUI> SlotStatusTexts;

    private void Update()
    {
        if (TitleText != null && TitleText.gameObject.activeInHierarchy && GameLoopController.ShouldRunUpdate())
        {
            RefreshSlots();
        }
    }

    public override void Refresh()
    {
        base.Refresh();

        if (TitleText != null)
        {
            TitleText.text = LocalizationManager.GetText(GeneratorType == PatientClass.Vip ? "UI_HELICOPTER_TITLE_TEXT" : "UI_AMBULANCE_TITLE_TEXT");
        }

        RefreshSlots();
    }

    private void RefreshSlots()
    {
        SpecialPatientGenerator generator = Generator;
        if (generator == null)
        {
            return;
        }

        for (int i = 0; i < SlotStatusTexts.Count; i++)
        {
            AmbulanceSlot slot = i < generator.GetAmbulanceSlotsCount() ? generator.GetAmbulanceSlot(i) : null;
            SlotStatusTexts[i].gameObject.SetActive(slot != null);
            if (slot != null)
            {
                SlotStatusTexts[i].text = GetSlotStatus(slot);
            }
        }
    }

    private static string GetSlotStatus(AmbulanceSlot slot)
    {
        string remaining = slot.ReturnTime != null ? StringUtil.GetTimeString(slot.ReturnTime.TimeRemaining, true) : string.Empty;
        if (slot.IsRefuelling)
        {
            return string.Format(LocalizationManager.GetText("UI_AMBULANCE_STATUS_REFUELLING_TEXT"), remaining);
        }

        if (IsOnMission(slot))
        {
            return string.Format(LocalizationManager.GetText("UI_AMBULANCE_STATUS_RETURNING_TEXT"), remaining);
        }

        if (slot.IsTrackingPatient)
        {
            return slot.TrackedPatient.GetName();
        }

        return LocalizationManager.GetText("UI_AMBULANCE_STATUS_READY_TEXT");
    }

    public void GoToCityButtonClicked()
    {
        UIController.Instance.HideAllUIElements();
        UIController.Instance.CityUIController.ShowCityButtonClicked();
    }
}
