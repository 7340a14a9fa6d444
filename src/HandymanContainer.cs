/*
 * Serializable snapshot of a handyman that adds the handyman's state and an optional timer end to
 * the shared staff fields. It follows the same round trip as the other staff containers: it is
 * built from a live Handyman or made at random, then CreateStaffFromContainer gets a Handyman from
 * PersonManager, applies the saved fields, registers it with StaffManager and, for server-loaded
 * data, restores behaviour through InitHandymanState. The timer is stored as a Unix timestamp, and
 * 0 means no timer.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class HandymanContainer : StaffContainer
{
	/// <summary>
	/// A value of 0 is left out of the JSON, and it comes back as 0, which InitPerson reads as no
	/// timer.
	/// </summary>
	[JsonProperty ("timer", DefaultValueHandling = DefaultValueHandling.Ignore)]
	public long HandymanTimerEnd;

	[JsonProperty ("state")]
	public Handyman.HandymanState HandymanState = Handyman.HandymanState.ReturningToCloset;

	[JsonConstructor]
	public HandymanContainer () {
		// Deserialized data replaces this random variation when it has one. NewRandomHandyman also
		// goes through this constructor.
		ModelVariation = UnityEngine.Random.Range (0, 8);
	}

	public HandymanContainer (Handyman handy) : base (handy)
	{
		if (handy == null) {
			return;
		}

		HandymanState = handy.CurrentHandymanState;
		if (handy.HandymanTimer != null) {
			HandymanTimerEnd = TimeManager.DateTimeToUnixTimeStamp (handy.HandymanTimer.EndTime);
		} else {
			HandymanTimerEnd = 0L;
		}
	}

	public static HandymanContainer NewRandomHandyman()
	{
		HandymanContainer container = new HandymanContainer();
		int level = PlayerProfile.CurrentPlayer.Level;
		AssignRandomStaffStats (container, level);
		container.Gender = PersonGender.Male;
		container.Info = PersonContainer.GenerateRandomInfo (container.Gender);
		container.Name = PersonContainer.FormName (container.Info);
		container.UpdateLoadedContainer ();
		container.ItemId = -1;
		return container;
	}

	[JsonIgnore]
	public override PersonType PersonType {
		get {
			return PersonType.Handyman;
		}
	}

	public override int GetPortraitIndex ()
	{
		return GetPortraitIndex (Gender, ModelVariation, Name);
	}

	/// <summary>
	/// Requires a non-empty name. The variation is folded to 0..3 and doubled, and the parity of
	/// the first character's hash picks one of two portraits. For example, variation 6 with an even
	/// hash gives (6 % 4) * 2 + 0 = 4, and all results fall in 0..7.
	/// </summary>
	public static int GetPortraitIndex (PersonGender gender, int modelVariation, string name)
	{
		int baseIndex = modelVariation % 4;
		int nameInd = name [0].GetHashCode ();
		nameInd %= 2;
		baseIndex = baseIndex * 2 + nameInd;
		return baseIndex;
	}


	public override Staff CreateStaffFromContainer (bool loadedFromServer = false)
	{
		Handyman handy = PersonManager.NewHandyman (this);
		if (handy == null) {
			return null;
		}

		InitPerson (handy);
		StaffManager.Instance.AddStaffMember (handy);
		if (loadedFromServer) {
			InitHandymanState (handy);
		}
		return handy;
	}

	public override void InitPerson (Person person)
	{
		base.InitPerson (person);
		if (person == null) {
			return;
		}
		Handyman handy = person as Handyman;
		if (handy == null) {
			return;
		}
		handy.CurrentHandymanState = HandymanState;

		// Unlike doctors, a handyman whose saved room cannot be found is left unassigned without
		// logging.
		if (AssignedRoomId.HasValue && AssignedRoomId.Value != -1) {
			Room assignedRoom = RoomManager.GetRoomById (AssignedRoomId.Value);
			if (assignedRoom != null) {
				handy.AssignedRoom = assignedRoom;
				assignedRoom.StaffAssigned (handy);
			}
		}

		handy.CurrentHandymanState = HandymanState;
		// The timer restarts from now and ends at the saved moment, so the time left is kept
		// across saves.
		if (HandymanTimerEnd > 0) {
			System.DateTime endTime = TimeManager.UnixTimeStampToDateTime (HandymanTimerEnd);
			handy.HandymanTimer = new TimeObject (TimeManager.Now, endTime);
		}
	}

	protected override void InitStaffEquipment (Staff staff)
	{
		if (staff == null) {
			return;
		}
		staff.EquipmentSlots = new List<IEquipmentSlot> (HossimSettings.StaffEquipmentSlots);
		for (int i = 0; i < HossimSettings.StaffEquipmentSlots; i++) {
			EquipmentSlot slot = new EquipmentSlot ();
			slot.Init (EquipmentSlotType.Handyman);
			staff.EquipmentSlots.Add (slot);
		}
		if (Equipment != null) {
			staff.AddEquipment (GetEquipmentItems ());
		}
	}

	public void InitHandymanState(Handyman handy)
	{
		if (handy == null) {
			return;
		}

		// Interacting states are positioned inside the room. Walking states head for the target
		// room's exit when one is set, and the remaining listed states get a fresh supply count
		// and new work.
		switch (handy.CurrentHandymanState) {
		case Handyman.HandymanState.Resupplying:
		case Handyman.HandymanState.Fixing:
		case Handyman.HandymanState.RestingInStaffRoom:
			handy.CurrentPersonState = Person.PersonState.RoomInteracting;
			handy.PositionModelForRoomInteraction ();
			break;
		case Handyman.HandymanState.ReturningToCloset:
		case Handyman.HandymanState.WalkingToFix:
		case Handyman.HandymanState.GoingToStaffRoom:
			if (handy.CurrentTargetRoom != null) {
				handy.CurrentDestination = handy.CurrentTargetRoom.RoomExit;
			}
			break;
		case Handyman.HandymanState.Wandering:
		case Handyman.HandymanState.CleaningCell:
			// Supplies are randomized to between 0 and one less than the base amount, because the
			// upper bound of the integer Range is exclusive.
			handy.Supplies = UnityEngine.Random.Range (0, HossimSettings.BaseHandymanSupplies);
			if (handy.CurrentTargetProp != null && handy.CurrentTargetProp.PropType == PropType.Bin) {
				// The handyman goes back to a bin only if cleaning it can start again. Otherwise
				// the bin target is cleared, and the handyman keeps no destination on that path.
				bool binHasFilth = FilthManager.TryToStartCleaningBin (handy.CurrentTargetProp);
				if (binHasFilth) {
					handy.GoToProp (handy.CurrentTargetProp);
				} else {
					handy.CurrentTargetProp = null;
				}
			} else {
				handy.CurrentDestination = handy.NewRandomDestination ();
			}
			break;
		case Handyman.HandymanState.Leaving:
			// A handyman saved while leaving is deleted instead of restored.
			handy.DeletePerson ();
			break;
		}
	}
}
