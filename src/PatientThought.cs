using System;
using UnityEngine;

/*
 * Something that made the patient feel bad/good and therefore triggered a "thought".
 */
public class PatientThought {

	/** The thought the patient has. From a set of messages defined in Localization. */
	public ThoughtType ThoughtType;
	/** The cell where the thought was generated. */
	public GridCell Cell;
    /** If the thought is associated with a GridItem (Prop or Doctor) then we need to store a ref. */
    public GridItem LinkedItem;
    /** Thoughts of the same type always operate on the same PatientThought object by incrementing ThoughtCounter */
    public int ThoughtCounter;

    public PatientThought(GridCell cell, ThoughtType thoughtType, GridItem linkedItem = null) {
        ThoughtType = thoughtType;
        Cell = cell;
        LinkedItem = linkedItem;
        ThoughtCounter = 1;
    }

	public bool IsPositive {
		get {
            return PatientThoughtManager.GetPatientThought(ThoughtType).IsPositive;
		}
	}

    public string PatientDescription {
        get {
            return PatientThoughtManager.GetPatientThought(ThoughtType).PatientString;
        }
    }

    public string AdvisorDescription {
        get {
            return PatientThoughtManager.GetPatientThought(ThoughtType).AdvisorString;
        }
    }

    public Vector3 Position {
        get {
            return LinkedItem != null ? LinkedItem.CenterCell.Position : Cell.Position;
        }
    }

    public bool ShouldShowAlert() {
        if (ThoughtType == global::ThoughtType.FilthyFloor)
            return ThoughtCounter > 0;
        else
            return true;
    }

    public override bool Equals(object obj) {
        if (obj is PatientThought) {
            PatientThought objThought = obj as PatientThought;
            if (Cell.Equals(objThought.Cell) && ThoughtType == objThought.ThoughtType) {
                if (LinkedItem != null)
                    return LinkedItem.Equals(objThought.LinkedItem);
                else
                    return true;
            }
        }
        return false;
    }

    public override int GetHashCode() {
        int hashCode = 17;
        hashCode = hashCode * 31 + Cell.GetHashCode();
        hashCode = hashCode * 31 + ThoughtType.GetHashCode();
        return hashCode;
    }

}
