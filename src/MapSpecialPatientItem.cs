/*
 * Map pin for one special or VIP patient slot of a patient generator, with its index taken from
 * its sibling position. UpdateStep polls the generator. A different patient in the slot triggers a
 * full refresh of name, portraits, timer and rewards, while an unchanged one only updates the
 * collection timer. The pin shows only while a patient is present. The request button sends a
 * vehicle for this slot when the generator allows it, and reports the result with a message that
 * differs between VIP and standard patients.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapSpecialPatientItem : CityMapPin
{
    public int Index; // Index of this item matches the slot index in the special patient generator
    public PatientClass GeneratorType; // Standard special patient or VIP patients

    public PatientContainer Patient;
    public Image PatientPortrait;
    public TextMeshProUGUI PatientName;
    public TextMeshProUGUI TimeToCollect;
    public TextMeshProUGUI TimeToCollectTitle;
    public RewardsPanel Rewards;
    public TextMeshProUGUI RewardsTitle;
    public TextMeshProUGUI SendButtonText;
    public Image MapPatientPortrait;
    private string timeToCollect;

    private SpecialPatientGenerator patientGenerator { get { return SpecialPatientGenerator.GetGenerator(GeneratorType); } }

    void Awake()
    {
        // Any index set in the Inspector is replaced here, so the slot index follows the item's
        // order in the hierarchy.
        Index = this.transform.GetSiblingIndex();
    }

    private void Start()
    {
        UpdateBasicInfoLabels();
    }

    private void UpdateBasicInfoLabels()
    {
        if (TimeToCollectTitle != null)
        {
            string text = LocalizationManager.GetText("UI_CITY_SPECIAL_PATIENT_TIMER_TITLE_TEXT");
            // The title and rewards labels get a colon appended to their localized text.
            text += ":";
            TimeToCollectTitle.text = text;
        }

        if (SendButtonText != null)
        {
            string text = LocalizationManager.GetText("UI_CITY_SPECIAL_PATIENT_SEND_BUTTON_TEXT");
            SendButtonText.text = text;
        }

        if (RewardsTitle != null)
        {
            string text = LocalizationManager.GetText("GENERIC_REWARDS_TEXT");
            text += ":";
            RewardsTitle.text = text;
        }
    }

    public void UpdateStep()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        PatientContainer patientInSlot = patientGenerator.GetSpecialPatient(Index);
        // Patients are compared by reference, so the full refresh, including a newly picked random
        // dialog, runs once per new patient rather than on every step.
        if (patientInSlot != this.Patient)
        {
            this.Patient = patientInSlot;
            // When the slot empties, the item stays active and only the pin below is hidden.
            if (this.Patient != null)
            {
                InitialRefresh(this.Patient);
                this.gameObject.SetActive(true);
            }
        }
        else if (this.Patient != null)
        {
            RefreshTimeRemaining(this.Patient);
        }
      
        bool pinActive = (this.Patient != null);
        if (MapPatientPin != null) MapPatientPin.SetActive(pinActive);
    }

    private void InitialRefresh(PatientContainer container)
    {
        if (container == null)
        {
            return;
        }

        // The rewards shown come from a randomly picked dialog for this patient.
        PatientDialogBlocker dialog = PatientDialogBlocker.GetRandomDialog(container);
        RefreshPatientDetails(container);
        RefreshTimeRemaining(container);
        RefreshRewards(dialog);
    }

    private void RefreshPatientDetails(PatientContainer container)
    {
        if (PatientName != null)
        {
            PatientName.text = container.Name;
        }

        Sprite patientPortrait = PersonManager.GetPatientPortrait(container.PatientSubClass, container.IllnessType);
        if (PatientPortrait != null)
        {
            PatientPortrait.sprite = patientPortrait;
        }
        if (MapPatientPortrait != null)
        {
            MapPatientPortrait.sprite = patientPortrait;
        }
    }

    private void RefreshTimeRemaining(PatientContainer container)
    {
        if (TimeToCollect != null)
        {
            int timeToDepart = SpecialPatientGenerator.GetPatientCollectionTime(container);
            string currentTime = StringUtil.GetTimeString(timeToDepart, false);
            // The formatted time is cached for the sent-vehicle message, and it is only updated
            // while the TimeToCollect label exists.
            timeToCollect = currentTime;
            TimeToCollect.text = currentTime;
        }
    }

    private void RefreshRewards(PatientDialogBlocker dialog)
    {
        if (Rewards == null || dialog == null)
        {
            return;
        }

        RewardItem reward = dialog.Rewards;
        Rewards.RefreshRewardDisplay(reward);
    }

    public void OnRequestClick()
    {
        if (patientGenerator.CanSendSpecialRequest())
        {
            patientGenerator.SendSpecialRequest(Index);
            // Clearing the selection closes this item's card once the request is sent.
            CityMapPin.SelectedItem = null;
            string request = GetVehicleSentText(this.GeneratorType);
            // The sent text is a format whose placeholder receives the last cached collection
            // time.
            string displayed = string.Format(request, timeToCollect);
            UIController.Instance.ShowInfoMessage(displayed);
        }
        else // no available ambulances
        {
            string message = GetNoVehicleAvailableText(this.GeneratorType);
            UIController.Instance.ShowInfoMessage(message);
        }
    }

    private string GetVehicleSentText(PatientClass generatorType)
    {
        if (generatorType == PatientClass.Vip)
        {
            return LocalizationManager.GetText("UI_CITY_VIP_PATIENT_HELICOPTER_SENT");
        }
        else
        {
            return LocalizationManager.GetText("UI_CITY_SPECIAL_PATIENT_AMBULANCE_SENT");
        }
    }

    private string GetNoVehicleAvailableText(PatientClass generatorType)
    {
        if (generatorType == PatientClass.Vip)
        {
            return LocalizationManager.GetText("UI_CITY_VIP_PATIENT_NO_HELICOPTERS");
        }
        else
        {
            return LocalizationManager.GetText("UI_CITY_SPECIAL_PATIENT_NO_AMBULANCES");
        }
    }

    /// <summary>
    /// Returns the first slot that has a target and whose PatientMapIndex matches this item's
    /// Index, or null when none does.
    /// </summary>
    private AmbulanceSlot FindSlotForThisItem()
    {
        for (int i = 0; i < patientGenerator.GetAmbulanceSlotsCount(); i++)
        {
            AmbulanceSlot slot = patientGenerator.GetAmbulanceSlot(i);
            if (slot != null)
            {
                if (slot.TargetContainer != null && slot.PatientMapIndex == Index)
                {
                    return slot;
                }
            }
        }
        return null;
    }

}
