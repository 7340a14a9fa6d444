using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * The patient's queue need.
 */
public class QueueNeedManager : PatientNeedManager {

    /** The singleton instance */
    private static QueueNeedManager instance = null;

    public static QueueNeedManager Instance {
        get {
            if (instance == null) {
                instance = new QueueNeedManager();
            }
            return instance;
        }
    }

    public override PatientNeedType ManagedNeed {
        get { return PatientNeedType.Queue; }
    }

    public static List<PatientNeedLevel> QueueNeedLevels = new List<PatientNeedLevel>() {
        // The ordering of elements in the list matters. Do not change it unless you have a good reason to.
        new QueueNeedLevel(QueueNeedQuality.None,         "UI_PLAYERREP_NEEDS_NONE_TEXT"),
        new QueueNeedLevel(QueueNeedQuality.BasicSeating, "UI_PLAYERREP_NEEDS_BENCHES_TEXT")
    };

    public class QueueNeedLevel : PatientNeedLevel {
        public QueueNeedQuality Quality;

        public QueueNeedLevel(QueueNeedQuality quality, string name) : base(name) {
            Quality = quality;
        }

        public override int GetQuality() {
            return (int) Quality;
        }
    }

	private HashSet<PropType> AllBenches;

	public QueueNeedManager () {
		AllBenches = new HashSet<PropType> (new PropTypeComparer ());

		AllBenches.Add (PropType.WaitingBench);
	}

    public override List<PatientNeedLevel> GetDefinedNeedLevels() {
        return QueueNeedLevels;
    }

    /**
     * Call this when the patient waits in a queue.
     * waitingProp: the prop the patient waited at. Pass null if this was the queueing subroom. Ignored if not null.
     */
    public void PatientWaitedInQueue(Patient patient, Room room, Prop waitingProp) {
        if (patient == null || room == null) {
            return;
        }

        QueueNeedQuality expectedQuality = (QueueNeedQuality)patient.GetExpectedNeedQuality(PatientNeedType.Queue);
        if (expectedQuality == QueueNeedQuality.None) {
            return;
        }

        int need = 0;                       // need to add or substract

        if (!ShouldComplainAboutSeating(room.RoomType)) {
            return;
        }

        if (waitingProp == null) {          // the patient waited while standing
            if (!patient.IsWheelchairGrandpa()) {
                patient.AddPatientThought(ThoughtType.NoBench);     // patient gets to complain
                need = -10;                                         // waiting standing reduces queue symb rating
                PatientThoughtManager.Instance.AddThought(room.CenterCell, ThoughtType.NoBench, room);
            }
        } else {                            // the patient waited at a prop so check what's the quality of the seating
            HashSet<PropType> goodBenches = GetNeedQualityBenches((int)expectedQuality);
            bool isGoodProp = goodBenches.Contains(waitingProp.PropType);

            if (isGoodProp) {
                need = 10;                  // if we waited on a good prop, rise our queue symb rating
            } else {
                patient.AddPatientThought(ThoughtType.BadSeating);  // complain
                need = -10;                                         // and reduce our queue symb rating
                PatientThoughtManager.Instance.AddThought(room.CenterCell, ThoughtType.BadSeating, room);
            }
        }

        patient.UpdateNeed(PatientNeedType.Queue, need);
    }

    public bool ShouldComplainAboutSeating(RoomType roomType) {
        if (RoomDefinition.IsRoomPatientNeedsRelated(roomType) || roomType == RoomType.Reception) {
            return false;
        }
        return true;
    }

    // for now non restriction - only benches
    public HashSet<PropType> GetNeedQualityBenches(int needQuality) {
        return AllBenches;
    }

    /**
     * Call this when the patient is finished waiting.
     */
    public void FinishPatientQueueCheck(Patient patient) {
        if (patient == null) {
            return;
        }

        QueueNeedQuality expectedQuality = (QueueNeedQuality)patient.GetExpectedNeedQuality(PatientNeedType.Queue);
        if (expectedQuality == QueueNeedQuality.None) {
            return;
        }

        float needValue = patient.GetNeedValue(PatientNeedType.Queue);
        if (needValue >= 0) {
            PatientMetExpectedNeed(patient);
        } else {
            PatientNeedFailed(patient);
        }
    }

    public override PatientNeedController.PatientNeedHolder CreateNeedHolderForPatient(PatientNeedLevel level, Patient patient) {
        var needHolder = base.CreateNeedHolderForPatient(level, patient);
        if (patient.IsWheelchairGrandpa()) {
            needHolder.ExpectedQuality = 0;
            needHolder.SateNeed(true);
        }
        return needHolder;
    }

    public override int GetMinNeedValue() {
        return -100;
    }

    public override int GetMaxNeedValue() {
        return 100;
    }

    public override float GetInitialNeedValue(Patient patient) {
        return 0;
    }

}
