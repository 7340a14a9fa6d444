using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Patient overview of the mass cure panel: the instant booster slot and the patients in the
/// hospital, or, once a booster is put in the slot, the patients it would reach. Using the booster
/// applies it to all of them at once.
/// </summary>
public class PatientOverviewUIController : MonoBehaviour
{
    public EquipmentSlotUIItem InstantBoosterSlotItem;
    public EquippableItemsListPanel BoosterSelectionList;
    public TextMeshProUGUI PatientCountText;
    public GameObject PatientItemsParent;

    private List<PatientDetailedListItem> patientItems;

    public void ToggleVisibility(bool show)
    {
        gameObject.SetActive(show);
        if (show)
        {
            Refresh();
        }
    }

    public void Refresh()
    {
        InstantBoosterSlotItem.Init(HospitalGlobalEffects.Instance.InstantBoosterSlot);
        InstantBoosterSlotItem.AddOnClickAction(slotItem => BoosterSelectionList.Refresh(slotItem));
        InstantBoosterSlotItem.AddOnEquipItemAction(slotItem => RefreshPatients());
        InstantBoosterSlotItem.Refresh();
        RefreshPatients();
    }

    private void RefreshPatients()
    {
        GlobalInstantBoosterSlot boosterSlot = HospitalGlobalEffects.Instance.InstantBoosterSlot;
        List<Patient> patients = boosterSlot.HasEquipment()
            ? HospitalGlobalEffects.Instance.GetInstantBoosterTargetedPatients(boosterSlot.GetCurrentEquipment())
            : PersonManager.PatientsInHospital;

        if (PatientCountText != null)
        {
            PatientCountText.text = patients.Count.ToString();
        }

        if (patientItems == null)
        {
            patientItems = new List<PatientDetailedListItem>();
            patientItems.AddRange(PatientItemsParent.GetComponentsInChildren<PatientDetailedListItem>(true));
        }

        int i = 0;
        for (; i < patients.Count && i < patientItems.Count; i++)
        {
            patientItems[i].Init(patients[i]);
            patientItems[i].gameObject.SetActive(true);
        }

        for (; i < patientItems.Count; i++)
        {
            patientItems[i].gameObject.SetActive(false);
        }
    }

    public void UseBoosterButtonClicked()
    {
        if (HospitalGlobalEffects.Instance.InstantBoosterSlot.ActivateBooster())
        {
            Refresh();
        }
    }
}
