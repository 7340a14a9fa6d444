/*
 * Builds the advisor's patient alert list by appending, in order, special patients, VIP patients,
 * patients held by regular blockers and patients held by dialog blockers. Each entry is then bound
 * to a PatientListItem cell. Refresh rebuilds Data before reloading the scroller so the scroller
 * sees the new count.
 */
using UnityEngine;

public class AdvisorListControllerPatientAlerts : EnhancedListController
{
    public void Refresh()
    {
        ReloadData();
        ScrollView.ReloadData();
    }

    public void ReloadData()
    {
        Data.Clear();

        // The loop bound is the count field rather than the list's length, so only the first
        // SpecialPatientCount entries are taken.
        for (var i = 0; i < PersonManager.SpecialPatientCount; i++)
        {
            Data.Add(PersonManager.SpecialPatientsInHospital[i]);
        }

        for (var i = 0; i < PersonManager.VipPatientCount; i++)
        {
            Data.Add(PersonManager.VipPatientsInHospital[i]);
        }

        // Nothing is de-duplicated, so a patient returned by more than one source is added once
        // per source.
        var regularBlockedPatients = PatientBlockerManager.Instance.GetBlockedPatientsWithBlockerType(PatientBlockerManager.RegularBlockerTypes);
        for (int i = 0; i < regularBlockedPatients.Count; ++i)
        {
            Data.Add(regularBlockedPatients[i]);
        }

        var toxicBlockedPatients = PatientBlockerManager.Instance.GetBlockedPatientsWithBlockerType(PatientBlockerManager.DialogBlockerTypes);
        for (int i = 0; i < toxicBlockedPatients.Count; ++i)
        {
            Data.Add(toxicBlockedPatients[i]);
        }
    }

    public override void RefreshCellViewData(
        EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView,
        int dataIndex,
        int cellIndex
    )
    {
        var patient = Data[dataIndex] as Patient;
        var listItem = cellView as PatientListItem;

        // A null patient is still passed to Init, and PatientListItem.Refresh then draws nothing.
        if (listItem != null)
        {
            listItem.Init(patient);
        }
    }
}
