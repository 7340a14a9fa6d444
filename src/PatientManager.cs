using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where patients go (the best room of a type, a vending machine to queue at, a free bench), how
/// hard losses of happiness hit each patient class, and what a patient's visit is worth when it
/// ends: the cure is decided and rewarded, and the stats, quests, events, tutorial and gifts hear of
/// cured, failed and dead patients.
/// </summary>
public class PatientManager
{
    // exp for each room of the illness's visit
    private const int CureExpPerRoom = 5;
    // a patient cured at least this happy adds to the hospital's reputation
    private const int HappyCureReputation = 1;
    private const int FailedPatientReputation = -1;
    private const int BenchSeekDistance = 15;

    /// <summary>
    /// The open room of the type that can take the patient, with the shortest queue (the nearest
    /// on a tie), within maxDistance cells of nearCell when both are given. Rooms whose queue is
    /// already too long are passed over unless ignoreQueueLimit.
    /// </summary>
    public static Room FindBestRoom(Patient patient, RoomType roomType, GridCell nearCell = null, int maxDistance = -1, bool ignoreQueueLimit = false)
    {
        if (patient == null)
        {
            return null;
        }

        GridCell origin = nearCell != null ? nearCell : patient.CurrentCell;
        List<Room> rooms = RoomManager.GetPlacedRoomsOfType(roomType);
        Room best = null;
        int bestQueue = int.MaxValue;
        int bestDistance = int.MaxValue;
        for (int i = 0; i < rooms.Count; i++)
        {
            Room room = rooms[i];
            if (!room.CanEnqueuePerson(patient) || (!ignoreQueueLimit && !room.HasQueueRoom()))
            {
                continue;
            }

            int distance = GridManager.Instance.GridDistance(origin, room.RoomExit);
            if (nearCell != null && maxDistance >= 0 && (distance < 0 || distance > maxDistance))
            {
                continue;
            }

            int queue = room.PersonQueue.Count;
            if (queue < bestQueue || (queue == bestQueue && distance < bestDistance))
            {
                best = room;
                bestQueue = queue;
                bestDistance = distance;
            }
        }
        return best;
    }

    /// <summary>
    /// The queueable corridor prop of the type within maxDistance cells of the patient, with the
    /// shortest queue (the nearest on a tie).
    /// </summary>
    public static Prop FindQueueableProp(Patient patient, PropType propType, int maxDistance)
    {
        if (patient == null)
        {
            return null;
        }

        List<Prop> props = PropManager.GetPlacedPropsOfType(propType);
        Prop best = null;
        int bestQueue = int.MaxValue;
        int bestDistance = int.MaxValue;
        for (int i = 0; i < props.Count; i++)
        {
            Prop prop = props[i];
            if (prop.IsBeingRelocated || !prop.CanEnqueuePerson(patient) || !prop.HasQueueRoom() || !IsCellReachable(prop.CurrentInteractionCell))
            {
                continue;
            }

            int distance = GridManager.Instance.GridDistance(patient.CurrentCell, prop.CurrentInteractionCell);
            if (maxDistance >= 0 && (distance < 0 || distance > maxDistance))
            {
                continue;
            }

            int queue = prop.PersonQueue.Count;
            if (queue < bestQueue || (queue == bestQueue && distance < bestDistance))
            {
                best = prop;
                bestQueue = queue;
                bestDistance = distance;
            }
        }
        return best;
    }

    /// <summary>
    /// The nearest free corridor bench a waiting patient can sit on.
    /// </summary>
    public static Prop FindFreeBench(Patient patient)
    {
        if (patient == null || patient.CurrentCell == null)
        {
            return null;
        }

        List<Prop> benches = PropManager.GetPlacedPropsOfType(PropType.WaitingBench);
        Prop best = null;
        int bestDistance = int.MaxValue;
        for (int i = 0; i < benches.Count; i++)
        {
            Prop bench = benches[i];
            if (!bench.FreeToInteract || bench.IsBeingRelocated || !IsCellReachable(bench.CurrentInteractionCell))
            {
                continue;
            }

            int distance = GridManager.Instance.GridDistance(patient.CurrentCell, bench.CurrentInteractionCell);
            if (distance >= 0 && distance <= BenchSeekDistance && distance < bestDistance)
            {
                best = bench;
                bestDistance = distance;
            }
        }
        return best;
    }

    private static bool IsCellReachable(GridCell cell)
    {
        return cell != null && cell.IsCurrentlyReachable;
    }

    /// <summary>
    /// A happiness change as felt by the patient class: the better off the patient, the harder a
    /// loss hits. Gains are felt alike.
    /// </summary>
    public static float GetPatientHappinessLoss(float happinessChange, PatientClass patientClass)
    {
        if (happinessChange >= 0f)
        {
            return happinessChange;
        }

        switch (patientClass)
        {
            case PatientClass.UpperMiddleClass:
                return happinessChange * 1.25f;
            case PatientClass.Rich:
            case PatientClass.Vip:
                return happinessChange * 1.5f;
        }
        return happinessChange;
    }

    /// <summary>
    /// Called once the patient has visited all his rooms. A regular patient is cured with a chance
    /// of his health (the tutorial's first patient always); a special patient by his diagnosis and
    /// manual cure, a VIP by his answered request. A cured regular patient earns exp for the rooms
    /// of his visit, and reputation when happy; special patients and VIPs were paid by their
    /// request dialog.
    /// </summary>
    public static void GrantPatientRewards(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        if (patient.IsIllnessSpecial)
        {
            patient.IsCuredSuccessfully = patient.IsCuredSuccessfully && patient.IsSpecialCured();
            return;
        }
        if (patient.PatientClass == PatientClass.Vip)
        {
            patient.IsCuredSuccessfully = patient.SpecialPatientFinished;
            return;
        }

        patient.IsCuredSuccessfully = Random.value * patient.MaxHealth < patient.Health
            || TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TrackPatientTutorial;
        if (!patient.IsCuredSuccessfully || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        int exp = CureExpPerRoom * patient.Illness.RoomsToVisit.Count;
        PlayerProfile.CurrentPlayer.ReceiveExp(exp);
        VFXManager.Instance.CreateClaimParticles(patient.Position, ClaimVFXType.Star, exp);
        VFXManager.Instance.CreateWorldTextParticles(patient.Position, WorldVFXType.WorldExpStringUp, exp);

        if (patient.Happiness >= HossimSettings.RequiredPatientHappinessForGift)
        {
            PlayerProfile.CurrentPlayer.ReceiveReputation(HappyCureReputation);
            VFXManager.Instance.CreateClaimParticles(patient.Position, ClaimVFXType.Heart, HappyCureReputation);
        }
    }

    /// <summary>
    /// Called when the patient sets off to leave the hospital, cured or not.
    /// </summary>
    public static void PatientFinished(Patient patient, bool success)
    {
        if (patient == null || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        bool cured = success && patient.IsCured();
        PlayerStatsManager.PatientCured(patient, cured);
        if (cured)
        {
            HospitalTimeSimulator.PatientCured();
            QuestManager.PatientCured(patient);
            CityEventManager.PatientCured(patient);
            GiftManager.Instance.PatientCured(patient);
            TutorialActionManager.PatientCured(patient);
        }
        else
        {
            HospitalTimeSimulator.PatientCureFailed();
            PlayerProfile.CurrentPlayer.ReceiveReputation(FailedPatientReputation);
        }
    }

    /// <summary>
    /// Called when the patient dies (after PatientFinished); the death leaves filth around him.
    /// </summary>
    public static void PatientDied(Patient patient)
    {
        if (patient == null || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        PlayerStatsManager.PatientDied(patient);
        FilthManager.CreateDeathFilth(patient.CurrentCell);
        VFXManager.Instance.CreateWorldParticles(patient.Position, WorldVFXType.DeathSmokePoof);
    }

    /// <summary>
    /// A seed that is the same for the same name on every run, so a patient's request dialog and
    /// rewards do not change between the city map, the hospital and a reload.
    /// </summary>
    public static int GetDialogSeedFromPatient(string patientName)
    {
        int seed = 17;
        if (patientName != null)
        {
            for (int i = 0; i < patientName.Length; i++)
            {
                seed = unchecked(seed * 31 + patientName[i]);
            }
        }
        return seed;
    }
}
