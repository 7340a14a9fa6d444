using System.Collections.Generic;

/*
 * Keeps the blocked patients: puts blockers on patients (a missing room, a special illness, a
 * dialog), decides when a patient has to be blocked, and now and then lets go those whose
 * blocker can be lifted.
 */
public class PatientBlockerManager
{
    private static PatientBlockerManager instance = null;

    public static PatientBlockerManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PatientBlockerManager();
            }
            return instance;
        }
    }

    // The advisor lists the blocked regular patients and the patients blocked by a dialog apart.
    public static readonly List<BlockerType> RegularBlockerTypes = new List<BlockerType> { BlockerType.SpecificRoom };
    public static readonly List<BlockerType> DialogBlockerTypes = new List<BlockerType> { BlockerType.TutorialDialog };

    // Seconds between two checks of the blocked patients.
    private const float UnblockCheckInterval = 1f;

    public List<Patient> BlockedPatients = new List<Patient>();

    private float unblockCheckTimer = 0f;

    public int BlockedPatientCount
    {
        get { return BlockedPatients.Count; }
    }

    public void UpdateStep(float deltaTime)
    {
        unblockCheckTimer -= deltaTime;
        if (unblockCheckTimer > 0f)
        {
            return;
        }
        unblockCheckTimer = UnblockCheckInterval;

        for (int i = BlockedPatients.Count - 1; i >= 0; i--)
        {
            Patient patient = BlockedPatients[i];
            if (patient.CurrentBlocker == null || patient.CurrentPatientState == Patient.PatientState.Leaving)
            {
                BlockedPatients.RemoveAt(i);
            }
            else if (patient.CanUnblock())
            {
                TryToUnblockPatient(patient);
            }
        }
    }

    /// <summary>
    /// Blocks the patient when he can't go on by himself; true when he is (or stays) blocked.
    /// A special patient waits for his diagnosis, then for his cures, then for his treatment room;
    /// a VIP asks for his cures before his treatment room.
    /// </summary>
    public bool CheckBlockPatient(Patient patient)
    {
        if (patient.CurrentBlocker != null)
        {
            BlockPatient(patient, patient.CurrentBlocker);
            return true;
        }

        if (patient.IsIllnessSpecial)
        {
            if (!patient.IsCuredSuccessfully)
            {
                BlockPatientSpecial(patient);
            }
            else if (!patient.SpecialPatientFinished)
            {
                BlockPatientWithRandomManualCureDialog(patient);
            }
            else if (!patient.IsCured())
            {
                BlockPatientSpecificRoom(patient, patient.Illness.TreatmentRoomType);
            }
            else
            {
                return false;
            }
            return true;
        }

        if (patient.PatientClass == PatientClass.Vip && !patient.SpecialPatientFinished && !patient.IsCured()
            && patient.NextRoomToVisit() == patient.Illness.TreatmentRoomType)
        {
            BlockPatientWithRandomManualCureDialog(patient);
            return true;
        }
        return false;
    }

    public void BlockPatientSpecial(Patient patient)
    {
        BlockPatient(patient, new PatientSpecialIllnessBlocker());
    }

    public void BlockPatientSpecificRoom(Patient patient, RoomType roomType)
    {
        BlockPatient(patient, new PatientSpecificRoomBlocker(roomType));
    }

    /// <summary>
    /// A special or VIP patient not yet finished asks for cures; other patients go on.
    /// </summary>
    public void BlockPatientWithRandomManualCureDialog(Patient patient)
    {
        if ((!patient.IsIllnessSpecial && patient.PatientClass != PatientClass.Vip) || patient.SpecialPatientFinished)
        {
            return;
        }
        BlockPatient(patient, PatientDialogBlocker.GetRandomDialog(patient));
    }

    public void BlockPatientFromBlockerType(Patient patient, BlockerType blockerType)
    {
        PatientDialogBlocker dialog = PatientDialogBlocker.GetDialogForType(blockerType);
        if (dialog != null)
        {
            BlockPatient(patient, dialog);
        }
    }

    /// <summary>
    /// Takes the blocker off the patient if it lets him go; true when he is no longer blocked.
    /// </summary>
    public bool TryToUnblockPatient(Patient patient)
    {
        if (patient.CurrentBlocker != null && !patient.CurrentBlocker.Unblock(patient))
        {
            return false;
        }
        patient.CurrentBlocker = null;
        BlockedPatients.Remove(patient);
        return true;
    }

    public List<Patient> GetBlockedPatientsWithBlockerType(List<BlockerType> blockerTypes)
    {
        return BlockedPatients.FindAll(patient => patient.CurrentBlocker != null && blockerTypes.Contains(patient.CurrentBlocker.GetBlockerType()));
    }

    public void ClearBlockers()
    {
        BlockedPatients.Clear();
        unblockCheckTimer = 0f;
    }

    // A patient busy with a queue or a room keeps his state; he turns blocked once he is waiting
    // again (CheckBlockPatient).
    private void BlockPatient(Patient patient, PatientBlocker blocker)
    {
        patient.CurrentBlocker = blocker;
        if (patient.CurrentPatientState != Patient.PatientState.Queued && patient.CurrentPatientState != Patient.PatientState.RoomInteracting)
        {
            patient.CurrentPatientState = Patient.PatientState.Blocked;
        }
        if (!BlockedPatients.Contains(patient))
        {
            BlockedPatients.Add(patient);
        }
    }
}
