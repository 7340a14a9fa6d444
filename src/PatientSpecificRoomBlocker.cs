/*
 * Blocks a patient until a room of requiredRoomType is placed. It reports that room's name as the
 * reason and unblocks by queueing the patient at such a room.
 */
using UnityEngine;
public class PatientSpecificRoomBlocker : PatientBlocker
{
	public RoomType requiredRoomType;

	public PatientSpecificRoomBlocker(RoomType requiredRoomType)
	{
		this.requiredRoomType = requiredRoomType;
	}

	/// <summary>
	/// A null patient counts as unblockable; otherwise at least one placed room of the type must be
	/// active.
	/// </summary>
	public override bool CanUnblock(Patient patient)
	{
		if (patient == null)
		{
			return true;
		}
		var list = RoomManager.GetPlacedRoomsOfType(requiredRoomType);
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				Room room = list[i];
				if (room.IsRoomActive)
				{
					return true;
				}
			}
		}
		return false;
	}

	public override BlockerType GetBlockerType()
	{
		return BlockerType.SpecificRoom;
	}

	public override string GetReason(Patient patient)
	{
		if (patient == null)
		{
			return string.Empty;
		}
		return string.Format(LocalizationManager.GetText("PATIENT_ROOM_BLOCKER_REASON_TEXT"), GetPatientRequiredRoomText(patient));
	}

	/// <summary>
	/// Same message as GetReason, with the room name coloured yellow; a null patient yields the
	/// text with an empty room name.
	/// </summary>
	public override string GetRichReason(Patient patient)
	{
		string text = UIUtil.GetColoredText(Constants.HexColorYellow, GetPatientRequiredRoomText(patient));
		return string.Format(LocalizationManager.GetText("PATIENT_ROOM_BLOCKER_REASON_TEXT"), text);
	}

	private string GetPatientRequiredRoomText(Patient patient)
	{
		if (patient == null)
		{
			return string.Empty;
		}
		string result = string.Empty;
		result = RoomDefinition.GetRoomName(requiredRoomType);
		return result;
	}

	/// <summary>
	/// Tries each placed room in list order and stops at the first one that accepts the patient
	/// into its queue; a null patient returns true at once.
	/// </summary>
	public override bool Unblock(Patient patient)
	{
		if (patient == null)
		{
			return true;
		}
		var list = RoomManager.GetPlacedRoomsOfType(requiredRoomType);
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				Room room = list[i];
				if (patient.EnqueueAtRoom(room, -1))
				{
					return true;
				}
			}
		}
		return false;
	}
}
