using System.Collections.Generic;
using UnityEngine;

/*
 * The patient's toilet need.
 */
public class ToiletNeedManager : PatientNeedManager {

    /** The singleton instance */
    private static ToiletNeedManager instance = null;

    public static ToiletNeedManager Instance {
        get {
            if (instance == null) {
                instance = new ToiletNeedManager();
            }
            return instance;
        }
    }

    public override PatientNeedType ManagedNeed {
        get { return PatientNeedType.Toilet; }
    }

    public static List<PatientNeedLevel> ToiletNeedLevels = new List<PatientNeedLevel>() {
        // The ordering of elements in the list matters. Do not change it unless you have a good reason to.
        new ToiletNeedLevel(ToiletNeedQuality.None,   "UI_PLAYERREP_NEEDS_NONE_TEXT"),
        new ToiletNeedLevel(ToiletNeedQuality.Toilet, "UI_PLAYERREP_NEEDS_TOILETS_TEXT")
    };

    public class ToiletNeedLevel : PatientNeedLevel {
        public ToiletNeedQuality Quality;

        public ToiletNeedLevel(ToiletNeedQuality quality, string name) : base(name) {
            Quality = quality;
        }

        public override int GetQuality() {
            return (int) Quality;
        }
    }

    public override List<PatientNeedLevel> GetDefinedNeedLevels() {
        return ToiletNeedLevels;
    }

    /**
     * Call this when the patient uses a toilet.
     */
    public void PatientUsedToilet(Patient patient, ToiletNeedQuality quality) {
        if (patient == null) {
            return;
        }

        patient.SateNeed(PatientNeedType.Toilet, true);

        int expectedQuality = patient.GetExpectedNeedQuality(PatientNeedType.Toilet);
        PatientMetNeed(patient, expectedQuality, (int) quality);
    }

    public override void PatientMetExpectedNeed(Patient patient) {
        base.PatientMetExpectedNeed(patient);
        patient.AddPatientThought(ThoughtType.Toilet);
    }

    public override void PatientNeedFailed(Patient patient) {
        base.PatientNeedFailed(patient);
        PatientThoughtManager.Instance.AddThought(patient.CurrentCell, ThoughtType.NoToilet);
        patient.AddPatientThought(ThoughtType.NoToilet);
    }

    public override void PatientNeedExceeded(Patient patient) {
        base.PatientNeedExceeded(patient);
        patient.AddPatientThought(ThoughtType.Toilet);
    }

    /**
     * Call this when the patient wants to go to a toilet.
     * Returns: true of the patient found somewhere to go.
     */
    public static bool PatientSeeksToilet(Patient patient) {
        if (patient == null) {
            return false;
        }

        int maxDistance = patient.MaxNeedRoomSeekDistance;
        Room queueRoom = PatientManager.FindBestRoom(patient, RoomType.Toilet, patient.CurrentCell, maxDistance);

        if (queueRoom != null) {
            return patient.EnqueueAtRoom(queueRoom);
        }

        return false;
    }

}
