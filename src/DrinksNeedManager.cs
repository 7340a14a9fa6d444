using System.Collections.Generic;
using UnityEngine;

/*
 * The patient's drinks need.
 */
public class DrinksNeedManager : PatientNeedManager {

    /** The singleton instance */
    private static DrinksNeedManager instance = null;

    public static DrinksNeedManager Instance {
        get {
            if (instance == null) {
                instance = new DrinksNeedManager();
            }
            return instance;
        }
    }

    public override PatientNeedType ManagedNeed {
        get { return PatientNeedType.Drinks; }
    }

    public static List<PatientNeedLevel> DrinksNeedLevels = new List<PatientNeedLevel>() {
        // The ordering of elements in the list matters. Do not change it unless you have a good reason to.
        new DrinksNeedLevel(DrinksNeedQuality.None,   "UI_PLAYERREP_NEEDS_NONE_TEXT"),
        new DrinksNeedLevel(DrinksNeedQuality.Drinks, "UI_PLAYERREP_NEEDS_DRINKS_TEXT")
    };

    public class DrinksNeedLevel : PatientNeedLevel {
        public DrinksNeedQuality Quality;

        public DrinksNeedLevel(DrinksNeedQuality quality, string name) : base(name) {
            Quality = quality;
        }

        public override int GetQuality() {
            return (int) Quality;
        }
    }

    public override List<PatientNeedLevel> GetDefinedNeedLevels() {
        return DrinksNeedLevels;
    }

    /**
     * Call this when the player buys a drink from a vending machine.
     */
    public void PatientHadDrinks(Patient patient, DrinksNeedQuality quality) {
        if (patient == null || patient.IsNeedSated(PatientNeedType.Drinks)) {
            return;
        }

        int expectedQuality = patient.GetExpectedNeedQuality(PatientNeedType.Drinks);
        PatientMetNeed(patient, expectedQuality, (int) quality);
    }

    public override void PatientMetExpectedNeed(Patient patient) {
        base.PatientMetExpectedNeed(patient);
        patient.AddPatientThought(ThoughtType.Drink);
    }

    public override void PatientNeedFailed(Patient patient) {
        base.PatientNeedFailed(patient);
        PatientThoughtManager.Instance.AddThought(patient.CurrentCell, ThoughtType.NoDrink);
        patient.AddPatientThought(ThoughtType.NoDrink);
    }

    public override void PatientNeedExceeded(Patient patient) {
        base.PatientNeedExceeded(patient);
        patient.AddPatientThought(ThoughtType.Drink);
    }

    /**
     * Call this when the patient wants to go to a vending machine.
     * Returns: true of the patient found somewhere to go.
     */
    public static bool PatientSeeksDrinks(Patient patient) {
        if (patient == null || !patient.NeedController.PatientNeeds.ContainsKey(PatientNeedType.Drinks)) {
            return false;
        }

        int maxDistance = patient.MaxNeedPropSeekDistance;
        PropType propType = PropType.VendingMachine;
        Prop queueProp = PatientManager.FindQueueableProp(patient, propType, maxDistance);

        if (queueProp != null) {
            return patient.EnqueueForProp(queueProp);
        }

        return false;
    }

}
