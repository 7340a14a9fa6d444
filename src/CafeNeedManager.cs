/*
 * Handles the patient's cafe need. A single shared instance gives the PatientNeedManager base the
 * need type and its two ordered quality levels. It passes each cafe visit's expected and actual
 * quality on to the base PatientMetNeed, and the met, exceeded and failed overrides add Cafe or
 * NoCafe thoughts. PatientSeeksCafe is static and sends a patient to a cafe room in reach.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * The patient's cafe need.
 */
public class CafeNeedManager : PatientNeedManager {

    /** The singleton instance */
    private static CafeNeedManager instance = null;

    /// <summary>
    /// Created on the first read and reused after that, so every caller shares one instance.
    /// </summary>
    public static CafeNeedManager Instance {
        get {
            if (instance == null) {
                instance = new CafeNeedManager();
            }
            return instance;
        }
    }

    public override PatientNeedType ManagedNeed {
        get { return PatientNeedType.Cafe; }
    }

    public static List<PatientNeedLevel> CafeNeedLevels = new List<PatientNeedLevel>() {
        // The ordering of elements in the list matters. Do not change it unless you have a good reason to.
        new CafeNeedLevel(CafeNeedQuality.None,   "UI_PLAYERREP_NEEDS_NONE_TEXT"),
        new CafeNeedLevel(CafeNeedQuality.Cafe,   "UI_PLAYERREP_NEEDS_CAFE_TEXT")
    };

    public class CafeNeedLevel : PatientNeedLevel {
        public CafeNeedQuality Quality;

        public CafeNeedLevel(CafeNeedQuality quality, string name) : base(name) {
            this.NameKey = name;
            this.Quality = quality;
        }

        public override int GetQuality() {
            return (int) Quality;
        }
    }

    public override List<PatientNeedLevel> GetDefinedNeedLevels() {
        return CafeNeedLevels;
    }

    public void PatientUsedCafe(Patient patient, CafeNeedQuality quality) {
        if (patient == null) {
            return;
        }

        // The expected quality comes from the patient's own need data and the actual one from the
        // caller; the base PatientMetNeed receives both as ints.
        int expectedQuality = patient.GetExpectedNeedQuality(PatientNeedType.Cafe);
        PatientMetNeed(patient, expectedQuality, (int) quality);
    }

    public override void PatientMetExpectedNeed(Patient patient) {
        base.PatientMetExpectedNeed(patient);
        patient.AddPatientThought(ThoughtType.Cafe);
    }

    public override void PatientNeedFailed(Patient patient) {
        base.PatientNeedFailed(patient);
        // A failure records two thoughts: one at the patient's current cell through the shared
        // thought manager, and one on the patient.
        PatientThoughtManager.Instance.AddThought(patient.CurrentCell, ThoughtType.NoCafe);
        patient.AddPatientThought(ThoughtType.NoCafe);
    }

    public override void PatientNeedExceeded(Patient patient) {
        base.PatientNeedExceeded(patient);
        patient.AddPatientThought(ThoughtType.Cafe);
    }

    public static bool PatientSeeksCafe(Patient patient) {
        if (patient == null)
            return false;

        int maxDistance = patient.MaxNeedRoomSeekDistance;
        // The search starts at the patient's current cell and stays within the patient's room seek
        // distance. The result is false when no room is found; otherwise it is whatever
        // EnqueueAtRoom returns.
        Room queueRoom = PatientManager.FindBestRoom(patient, RoomType.Cafe, patient.CurrentCell, maxDistance);

        if (queueRoom != null) {
            return patient.EnqueueAtRoom(queueRoom);
        }

        return false;
    }

}
