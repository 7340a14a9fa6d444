/*
 * Serializable snapshot of a doctor or nurse that adds a nurse flag and the doctor's state to the
 * shared staff fields. It is built from a live Doctor for saving, or generated at random for
 * hiring. CreateStaffFromContainer turns it back into a Doctor: PersonManager supplies the object,
 * InitPerson copies the saved fields onto it, StaffManager registers it, and for server-loaded
 * data InitDoctorState restores timers, room slots and positions. Portrait indices come from
 * gender, the nurse flag, model variation and the first character of the name.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DoctorContainer : StaffContainer
{
	[JsonProperty("is_nurse")]
	public bool IsNurse;

	[JsonProperty ("state")]
	public Doctor.DoctorState DoctorState = Doctor.DoctorState.GoingToAssignedRoom;

	[JsonConstructor]
	public DoctorContainer () {
	}

	public DoctorContainer(Doctor doctor) : base(doctor)
	{
		// With a null doctor only the base constructor's work happens, and the nurse flag and
		// state keep their defaults.
		if (doctor == null) {
			return;
		}

		DoctorState = doctor.CurrentDoctorState;

		IsNurse = doctor.IsNurse;
	}

	public override string GetName ()
	{
		if (IsNurse) {
			// The localized title is used as a format string, with the name as its only argument.
			return string.Format (LocalizationManager.GetText ("STAFF_TITLES_NURSE"), Name);
		}

		return string.Format (LocalizationManager.GetText ("STAFF_TITLES_DR"), Name);
	}

	[JsonIgnore]
	public override PersonType PersonType {
		get {
			if (IsNurse) {
				return PersonType.Nurse;
			} else {
				return PersonType.Doctor;
			}
		}
	}

	public override int GetPortraitIndex ()
	{
		return GetPortraitIndex (Gender, IsNurse, ModelVariation, Name);
	}

	/// <summary>
	/// Requires a non-empty name, because the first character is read. Nurses map straight to their
	/// model variation (0..3 from NewRandomNurse). Female doctors start at 4 and take two portraits
	/// per variation. Male doctors take three portraits per variation.
	/// </summary>
	public static int GetPortraitIndex (PersonGender gender, bool isNurse, int modelVariation, string name)
	{
		int baseIndex = modelVariation;
		int nameInd = name [0].GetHashCode ();
		if (gender == PersonGender.Female) {
			if (isNurse) {
				nameInd = 0;
				baseIndex = modelVariation + nameInd;
			} else {
				nameInd %= 2;
				int femInd = 4;
				// Example: a female doctor with variation 5 whose first character hashes to an odd
				// value gives 4 + (5-4)*2 + 1 = 7. Variations 4..6 cover indices 4..9.
				baseIndex = femInd + ((modelVariation - femInd) * 2) + nameInd;
			}
		} else {
			nameInd %= 3;
			baseIndex = baseIndex * 3 + nameInd;
		}
		return baseIndex;
	}

	public static DoctorContainer NewRandomDoctor()
	{
		DoctorContainer container = NewRandomContainer ();
		// Female doctors get variation 4..6, because the upper bound of the integer Range is
		// exclusive. This matches femInd in the portrait formula. Male doctors keep the variation
		// set by the staff stats.
		if (Random.value > 0.5d) {
			container.Gender = PersonGender.Male;
		} else {
			container.Gender = PersonGender.Female;
			container.ModelVariation = Random.Range (4, 7);
		}

		container.Info = PersonContainer.GenerateRandomInfo (container.Gender);
		container.Name = PersonContainer.FormName (container.Info);
		container.IsNurse = false;
		return container;
	}

	public static DoctorContainer NewRandomNurse()
	{
		DoctorContainer container = NewRandomContainer ();
		container.Gender = PersonGender.Female;
		container.Info = PersonContainer.GenerateRandomInfo (container.Gender);
		container.Name = PersonContainer.FormName (container.Info);
		container.ModelVariation = Random.Range (0, 4);
		container.IsNurse = true;
		return container;
	}

	static DoctorContainer NewRandomContainer()
	{
		DoctorContainer container = new DoctorContainer ();
		// Random stats are scaled by the current player's level, so PlayerProfile.CurrentPlayer
		// must already exist.
		int level = PlayerProfile.CurrentPlayer.Level;

		AssignRandomStaffStats (container, level);

		container.UpdateLoadedContainer ();
		container.ItemId = -1;
		return container;
	}

	public override Staff CreateStaffFromContainer (bool loadedFromServer = false)
	{
		// A null from PersonManager returns null before anything is registered. InitPerson runs
		// before the doctor is added to StaffManager. InitDoctorState runs after it, and only for
		// server-loaded data, so newly hired staff skip it.
		Doctor doctor = PersonManager.NewDoctorOrNurse (this);
		if (doctor == null) {
			return null;
		}

		InitPerson (doctor);
		StaffManager.Instance.AddStaffMember (doctor);
		if (loadedFromServer) {
			InitDoctorState (doctor);
		}
		return doctor;
	}

	public override void InitPerson (Person person)
	{
		base.InitPerson (person);
		if (person == null) {
			return;
		}
		Doctor doctor = person as Doctor;
		if (doctor == null) {
			return;
		}
		doctor.IsNurse = IsNurse;
		// Energy starts at full stamina here. InitDoctorState later overwrites it with the saved
		// value for loaded doctors.
		doctor.CurrentEnergy = doctor.Stamina;
		doctor.CurrentDoctorState = DoctorState;

		// No value or -1 means the doctor has no room. A room id that cannot be found is logged,
		// and the doctor is pulled out of rooms and made inactive.
		if (AssignedRoomId.HasValue && AssignedRoomId.Value != -1) {
			Room assignedRoom = RoomManager.GetRoomById (AssignedRoomId.Value);
			if (assignedRoom != null) {
				doctor.AssignedRoom = assignedRoom;
				assignedRoom.StaffAssigned (doctor);
			} else {
				Debug.LogError ("Couldn't find room " + AssignedRoomId + " to assign " + GetName () + " to!");
				doctor.RemoveFromRoom (true);
				doctor.BecomeInactive ();
			}
		}

		// Only treating and resting in the staff room count as room interaction; every other state
		// starts walking.
		if (doctor.CurrentDoctorState == Doctor.DoctorState.InTreatment || doctor.CurrentDoctorState == Doctor.DoctorState.RestingInStaffRoom) {
			doctor.CurrentPersonState = Person.PersonState.RoomInteracting;
		} else {
			doctor.CurrentPersonState = Person.PersonState.Walking;
		}
	}

	protected override void InitStaffEquipment (Staff staff)
	{
		if (staff == null) {
			return;
		}
		// One slot of the doctor or nurse type is created per configured slot count before
		// equipment is added, so the items have slots to go into.
		staff.EquipmentSlots = new List<IEquipmentSlot> (HossimSettings.StaffEquipmentSlots);
		for (int i = 0; i < HossimSettings.StaffEquipmentSlots; i++) {
			EquipmentSlot slot = new EquipmentSlot ();
			if (IsNurse) {
				slot.Init (EquipmentSlotType.Nurse);

			} else {
				slot.Init (EquipmentSlotType.Doctor);
			}
			staff.EquipmentSlots.Add (slot);
		}
		if (Equipment != null) {
			staff.AddEquipment (GetEquipmentItems ());
		}
	}

	public void InitDoctorState(Doctor doctor)
	{
		if (doctor == null) {
			return;
		}

		doctor.CurrentEnergy = CurrentEnergy;

		// RestEndTime is a saved Unix timestamp. Here it only feeds the walking-rest timer, which
		// restarts from now and runs until the saved end.
		System.DateTime restEndTime = TimeManager.UnixTimeStampToDateTime (RestEndTime);
		// Any of the three rest-related states marks the doctor as resting and needing rest.
		if (doctor.CurrentDoctorState == Doctor.DoctorState.RestingByWalking ||
			doctor.CurrentDoctorState == Doctor.DoctorState.RestingInStaffRoom ||
			doctor.CurrentDoctorState == Doctor.DoctorState.GoingToStaffRoom) {
			doctor.IsResting = true;
			doctor.ShouldRest = true;
			if (doctor.CurrentDoctorState == Doctor.DoctorState.RestingByWalking) {
				doctor.WalkingRestTimer = new TimeObject (TimeManager.Now, restEndTime);
			}
		}

		// Steps that need CurrentTargetRoom do nothing when it is null. States not listed here get
		// no extra setup.
		switch (doctor.CurrentDoctorState) {
		case Doctor.DoctorState.GoingToStaffRoom:
			if (doctor.CurrentTargetRoom != null) {
				doctor.CurrentDestination = doctor.CurrentTargetRoom.RoomExit;
				// A doctor on the way to the staff room claims the next free slot in advance, so
				// the place is held on arrival.
				RoomTreatmentSlot slot = doctor.CurrentTargetRoom.NextAvailableSlot ();
				if (slot != null) {
					slot.InitSlot (doctor);
				}
			}
			break;
		case Doctor.DoctorState.GoingToAssignedRoom:
			if (doctor.CurrentTargetRoom != null) {
				doctor.CurrentDestination = doctor.CurrentTargetRoom.RoomExit;
			}
			break;
		case Doctor.DoctorState.RestingByWalking:
			if (doctor.CurrentTargetRoom != null) {
				doctor.CurrentDestination = doctor.NewRandomDestination ();
			}
			break;
		case Doctor.DoctorState.RestingInStaffRoom:
			if (doctor.CurrentTargetRoom != null) {
				// Resting in the staff room re-enters the slot, starts its treatment and sets the
				// slot timer to the saved rest end. The model is positioned even if no slot was
				// free.
				RoomTreatmentSlot slot = doctor.CurrentTargetRoom.NextAvailableSlot ();
				if (slot != null) {
					slot.InitSlot (doctor);
					slot.BeginTreatment ();
					System.DateTime endTime = TimeManager.UnixTimeStampToDateTime (RestEndTime);
					slot.InitSlotTimer (endTime);
				}
				doctor.PositionModelForRoomInteraction ();
				doctor.CurrentCell = doctor.CurrentTargetRoom.DoctorTargetCell;
			}
			break;
		case Doctor.DoctorState.InTreatment:
			if (doctor.CurrentTargetRoom != null) {
				doctor.CurrentCell = doctor.CurrentTargetRoom.DoctorTargetCell;
			}
			// The model is positioned for room interaction even when there is no target room.
			doctor.PositionModelForRoomInteraction ();
			break;
		case Doctor.DoctorState.Leaving:
			// A doctor saved while leaving is sent out of the hospital right after loading.
			doctor.LeftTheHospital ();
			break;
		}


	}
}
