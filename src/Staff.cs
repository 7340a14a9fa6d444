/*
 * Abstract base for hospital staff that holds clamped attributes, equipment slots and energy, and
 * runs the rest cycle. Effective skill and charisma are the base value plus equipment bonuses
 * minus a penalty that grows as happiness drops. Effective stamina adds a flat bonus and equipment
 * bonuses, and its penalty is currently 0. Energy changes through EnergyGained; at zero it sets
 * ShouldRest. GoToRest then either queues the person at the nearest staff room that accepts them
 * or starts a timed wandering rest. RestComplete sends them back to their assigned room, or makes
 * them inactive, and can refill energy.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Staff : Person
{
	public int ModelVariation;

	public Room AssignedRoom;

	/// <summary>
	/// Counted down by WanderingUpdateStep. Once it reaches zero or below, the next wander starts
	/// and the timer is reset.
	/// </summary>
	protected float WanderingTimer = 0f;

	private int skill;
	private int charisma;
	private int stamina;


	/// <summary>
	/// The CurrentEnergy setter keeps this between 0 and GetTotalStamina, but direct writes to the
	/// field skip that clamp.
	/// </summary>
	protected float currentEnergy;

	public List<IEquipmentSlot> EquipmentSlots;

	public bool ShouldRest;
	public bool IsResting;

	/// <summary>
	/// Set by BeginWanderingRest and cleared by RestComplete. RestTimer falls back to it outside a
	/// staff-room slot.
	/// </summary>
	public TimeObject WalkingRestTimer;

	protected Staff() : base()
	{
	}

	public int Skill
	{
		get { return skill; }
		set { skill = Mathf.Clamp(value, HossimSettings.MinStaffAttribute, HossimSettings.MaxStaffAttribute); }
	}

	public int Charisma
	{
		get { return charisma; }
		set { charisma = Mathf.Clamp(value, HossimSettings.MinStaffAttribute, HossimSettings.MaxStaffAttribute); }
	}

	public int Stamina
	{
		// Reads return the stored value plus BaseStaminaBonus, while writes clamp the raw value,
		// so the getter and setter are not symmetric.
		get { return stamina + HossimSettings.BaseStaminaBonus; }
		set { stamina = Mathf.Clamp(value, HossimSettings.MinStaffAttribute, HossimSettings.MaxStaffAttribute); }
	}

	public float CurrentEnergy
	{
		get { return currentEnergy; }
		// The upper bound is recomputed on every set from the current equipment, so removing
		// stamina gear lowers the cap only at the next write.
		set { currentEnergy = Mathf.Clamp(value, 0, GetTotalStamina()); }
	}

	public override float MaxHappiness
	{
		get { return HossimSettings.MaxStaffHappiness; }
	}


	/// <summary>
	/// Equips items to slots by matching index and stops at the shorter of the two lists, so extra
	/// items are ignored. Nothing happens when EquipmentSlots is null.
	/// </summary>
	public void AddEquipment(List<WarehouseItemType> equipmentItems)
	{
		if (EquipmentSlots != null)
		{
			for (var i = 0; i < EquipmentSlots.Count; i++)
			{
				if (i >= equipmentItems.Count)
					return;
				EquipmentSlots[i].EquipItem(equipmentItems[i]);
			}
		}
	}

	/// <summary>
	/// Needs EquipmentSlots to be set. An empty slot list counts as fully equipped.
	/// </summary>
	public bool IsFullyEquipped()
	{
		for (var i = 0; i < EquipmentSlots.Count; i++)
		{
			if (!EquipmentSlots[i].HasEquipment())
				return false;
		}

		return true;
	}


	/// <summary>
	/// For example, skill 40 plus +10 from equipment gives 50; with a modifier of 0.2 the penalty
	/// is (int)(50 * 0.2) = 10, for a total of 40.
	/// </summary>
	public int GetTotalSkill()
	{
		var result = GetTotalPositiveSkill();
		result -= GetSkillPenalty();
		return result;
	}

	public int GetTotalPositiveSkill()
	{
		var result = Skill;
		result += GetEquipmentSkillBonus();
		return result;
	}

	public int GetEquipmentSkillBonus()
	{
		var result = 0;
		if (EquipmentSlots != null)
		{
			for (var i = 0; i < EquipmentSlots.Count; i++)
			{
				if (EquipmentSlots[i] != null && EquipmentSlots[i].HasEquipment())
					result += WarehouseItemDefinition.GetItemSkillBonus(EquipmentSlots[i].GetCurrentEquipment());
			}
		}

		return result;
	}

	public int GetSkillPenalty()
	{
		var total = GetTotalPositiveSkill();
		// The cast truncates, so small penalties round down to 0.
		var result = (int) (total * GetAttributeHappinessModifier());
		return result;
	}

	public int GetTotalStamina()
	{
		var result = GetTotalPositiveStamina();
		result -= GetStaminaPenalty();
		return result;
	}

	public int GetTotalPositiveStamina()
	{
		var result = Stamina;
		result += GetEquipmentStaminaBonus();
		return result;
	}

	public int GetEquipmentStaminaBonus()
	{
		var result = 0;
		if (EquipmentSlots != null)
		{
			for (var i = 0; i < EquipmentSlots.Count; i++)
			{
				if (EquipmentSlots[i] != null && EquipmentSlots[i].HasEquipment())
					result += WarehouseItemDefinition.GetItemStaminaBonus(EquipmentSlots[i].GetCurrentEquipment());
			}
		}

		return result;
	}

	public int GetStaminaPenalty()
	{
		var result = 0;
		return result;
	}

	public int GetTotalCharisma()
	{
		var result = GetTotalPositiveCharisma();
		result -= GetCharismaPenalty();
		return result;
	}

	public int GetTotalPositiveCharisma()
	{
		var result = Charisma;
		result += GetEquipmentCharismaBonus();
		return result;
	}

	public int GetEquipmentCharismaBonus()
	{
		var result = 0;
		if (EquipmentSlots != null)
		{
			for (var i = 0; i < EquipmentSlots.Count; i++)
			{
				if (EquipmentSlots[i] != null && EquipmentSlots[i].HasEquipment())
					result += WarehouseItemDefinition.GetItemCharismaBonus(EquipmentSlots[i].GetCurrentEquipment());
			}
		}

		return result;
	}

	public int GetCharismaPenalty()
	{
		var total = GetTotalPositiveCharisma();
		var result = (int) (total * GetAttributeHappinessModifier());
		return result;
	}

	/// <summary>
	/// Returns 0 at or above the threshold. Below it, the result is (1 - Happiness /
	/// UnhappyStaffThreshold) times MaxUnhappyStaffAttributeLoss, so lower happiness gives a larger
	/// modifier.
	/// </summary>
	public float GetAttributeHappinessModifier()
	{
		if (Happiness >= HossimSettings.UnhappyStaffThreshold)
			return 0;

		var modifier = Happiness / HossimSettings.UnhappyStaffThreshold;
		modifier = 1f - modifier;
		return modifier * HossimSettings.MaxUnhappyStaffAttributeLoss;
	}


	public override void EnterHospital()
	{
		BecomeInactive();
	}

	/// <summary>
	/// Leaves the room, ends any interaction, then unequips every non-null slot. EquipmentSlots
	/// must not be null.
	/// </summary>
	public virtual void LeaveRoomAndHospital()
	{
		RemoveFromRoom();
		FinishRoomInteraction();

		for (var i = 0; i < EquipmentSlots.Count; i++)
		{
			if (EquipmentSlots[i] != null)
				EquipmentSlots[i].UnequipItem();
		}
	}

	public override void DeletePerson()
	{
		// Unregisters from StaffManager before the base class deletes the person.
		StaffManager.Instance.RemoveStaffMember(this);
		base.DeletePerson();
	}

	/// <summary>
	/// AssignedRoom is set before the slot is requested and stays set even if StaffAssigned fails.
	/// On success, a resting member's rest ends without refilling energy.
	/// </summary>
	public virtual void AssignToRoom(Room room, RoomStaffSlot preferredSlot = null)
	{
		if (room != null)
		{
			AssignedRoom = room;
			var success = room.StaffAssigned(this, preferredSlot);
			if (success)
			{
				if (IsResting)
					RestComplete(false);
			}
			else
				Debug.LogError("Couldn't assign staff " + GetName() + " to staff slot at room " + room.GetDebugDesc());
		}
	}

	/// <summary>
	/// Unequips and ends the current interaction even when no room is assigned. The rest is cut
	/// short only when there was a room to leave.
	/// </summary>
	public virtual void RemoveFromRoom(bool unequip = true)
	{
		for (var i = 0; i < EquipmentSlots.Count; i++)
		{
			if (EquipmentSlots[i] != null && unequip)
				EquipmentSlots[i].UnequipItem();
		}

		FinishRoomInteraction();

		if (AssignedRoom == null)
			return;
		AssignedRoom.StaffRemoved(this);

		AssignedRoom = null;
		if (IsResting)
			RestComplete(false);
	}

	public virtual void BecomeInactive()
	{
		WanderingTimer = 0f;
	}

	public bool IsUnhappy
	{
		get { return Happiness < HossimSettings.UnhappyStaffThreshold; }
	}


	public TimeObject RestTimer
	{
		get
		{
			// Inside a staff room with a slot, the slot's timer is used. Otherwise the walking
			// timer is returned, which is null when no wandering rest is running.
			if (IsInRestRoom() && CurrentRoomSlot != null)
				return CurrentRoomSlot.SlotTimer;

			return WalkingRestTimer;
		}
	}


	public bool IsInRestRoom()
	{
		return CurrentTargetRoom != null && CurrentTargetRoom.RoomType == RoomType.StaffRoom;
	}


	public virtual bool CanGetTired()
	{
		// do not tire out when hospital should be blocked
		if (HospitalGlobalEffects.Instance.StaffEnergyLossBlocked)
			return false;
		return true;
	}

	/// <summary>
	/// The amount may be negative, which drains energy. While tiring is blocked, energy is refilled
	/// instead. For example, with stamina 100, energy 5 and amount -10, energy clamps to 0 and
	/// ShouldRest becomes true. While resting, only the energy value changes.
	/// </summary>
	public virtual void EnergyGained(int amount)
	{
		if (!CanGetTired())
		{
			CurrentEnergy = GetTotalStamina();
			ShouldRest = false;
			return;
		}


		CurrentEnergy += amount;
		if (IsResting)
			return;

		if (CurrentEnergy <= 0)
			ShouldRest = true;
		else
		{
			if (ShouldRest)
				ShouldRest = false;

			IsResting = false;
		}
	}

	public virtual bool CanRest()
	{
		return !IsResting;
	}

	/// <summary>
	/// The staff-room route sets IsResting at once. The wandering route sets it only if a
	/// destination is found.
	/// </summary>
	public virtual void GoToRest()
	{
		FinishRoomInteraction();
		var staffRoom = FindNearestStaffRoom();

		if (staffRoom != null && staffRoom.CanEnqueuePerson(this))
		{
			CurrentDestination = staffRoom.RoomExit;
			CurrentTargetRoom = staffRoom;
			staffRoom.EnqueuePerson(this);
			StartedGoingToStaffRoom();
			IsResting = true;
		}
		else
		{
			BeginWanderingRest();
		}
	}

	protected virtual void BeginWanderingRest()
	{
		var destination = NewRandomDestination();
		if (destination != null)
		{
			CurrentDestination = destination;
			CurrentTargetRoom = null;


			var restTime = GetRestTime(CurrentEnergy);
			WalkingRestTimer =
				new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(restTime));
			IsResting = true;
		}

		// Called even when no destination was found, in which case IsResting is left unchanged.
		StartedWalkingRest();
	}

	/// <summary>
	/// Uses the full rest time when energy is empty or stamina is 0, which avoids dividing by zero.
	/// Otherwise it interpolates by missing energy: with min 10, max 30, stamina 100 and energy 25,
	/// missing is 0.75, so 0.75 * 20 + 10 = 25.
	/// </summary>
	public float GetRestTime(float energy)
	{
		if (energy <= 0 || GetTotalStamina() == 0)
			return HossimSettings.MaxStaffWanderingRestTime;

		var energyMissing = 1f - (energy / GetTotalStamina());
		var from0To1 = energyMissing;

		var minRestTime = HossimSettings.MinStaffWanderingRestTime;
		var maxRestTime = HossimSettings.MaxStaffWanderingRestTime;

		var result = (from0To1 * (maxRestTime - minRestTime)) + minRestTime;

		return result;
	}

	public virtual void ForceRest()
	{
		if (IsResting || CurrentEnergy == GetTotalStamina())
			return;
		GoToRest();
	}

	/// <summary>
	/// RestComplete(false) keeps the current energy, so the happiness loss below is charged for the
	/// energy that is still missing.
	/// </summary>
	public virtual void ForceBackToWork()
	{
		if (!CanForceBackToWork())
			return;

		FinishRoomInteraction();

		RestComplete(false);

		var happinessLoss = GetHappinessLossFromForceBackToWork();
		Happiness -= happinessLoss;
	}

	public virtual bool CanForceBackToWork()
	{
		if (!IsResting || CurrentEnergy == 0f)
			return false;

		return true;
	}

	public virtual int GetHappinessLossFromForceBackToWork()
	{
		// The cast drops the fraction: with stamina 100 and energy 60.7, 40 energy is missing,
		// multiplied by the per-energy loss.
		var missingStamina = GetTotalStamina() - (int) CurrentEnergy;
		var happinessLoss = HossimSettings.ForceWorkHappinessLossPerEnergy;
		return happinessLoss * missingStamina;
	}

	public abstract bool IsFired();

	protected abstract void CheckHappinessLoss();

	/// <summary>
	/// With fullyRested false, energy stays as it is. The slot and walking timer are cleared either
	/// way.
	/// </summary>
	public virtual void RestComplete(bool fullyRested = true)
	{
		FinishRoomInteraction();

		if (AssignedRoom != null)
		{
			CurrentTargetRoom = AssignedRoom;
			CurrentDestination = AssignedRoom.RoomExit;
		}
		else
			BecomeInactive();

		if (fullyRested)
			CurrentEnergy = GetTotalStamina();

		IsResting = false;
		ShouldRest = false;
		CurrentRoomSlot = null;
		WalkingRestTimer = null;
	}

	public abstract void StartedWalkingRest();

	public abstract void StartedGoingToStaffRoom();

	/// <summary>
	/// Only rooms that can enqueue this person are compared, by grid distance from the current
	/// cell. Returns null when none qualify.
	/// </summary>
	public Room FindNearestStaffRoom()
	{
		var staffRooms = RoomManager.GetPlacedRoomsOfType(RoomType.StaffRoom);
		if (staffRooms.Count == 0)
			return null;

		float closestRoomDistance = 100000;
		Room closestRoom = null;

		for (var i = 0; i < staffRooms.Count; i++)
		{
			var room = staffRooms[i];

			if (!room.CanEnqueuePerson(this))
				continue;

			var distance = room.CenterCell.GridDistance(CurrentCell);
			if (distance < closestRoomDistance)
			{
				closestRoomDistance = distance;
				closestRoom = room;
			}
		}

		return closestRoom;
	}


	protected void WanderingUpdateStep()
	{
		// The timer drops by UpdateDeltaTime each step and is reset to the interval before the new
		// destination is picked.
		WanderingTimer -= UpdateDeltaTime;

		if (ShouldWander())
		{
			WanderingTimer = GetWanderingInterval();
			WanderToNewCell();
		}
	}

	protected virtual bool ShouldWander()
	{
		return WanderingTimer <= 0f;
	}

	protected virtual float GetWanderingInterval()
	{
		return HossimSettings.StaffMemberWanderingInterval;
	}

	public virtual void WanderToNewCell()
	{
		var nextCell = NewRandomDestination();
		var pathToCell = PathTo(nextCell);
		// The destination changes only when both a cell and a path to it exist; otherwise the
		// person keeps their current destination.
		if (nextCell != null && pathToCell != null)
		{
			CurrentDestination = nextCell;
		}
	}

	public virtual GridCell NewRandomDestination()
	{
		// Unassigned staff wander in a random opened block, and assigned staff stay in the block
		// of their room's centre cell.
		GridBlock randomBlock = null;
		if (AssignedRoom == null)
		{
			var openBlocks = BlockManager.Instance.GetOpenedBlocks();
			if (openBlocks != null && !openBlocks.IsEmpty())
				randomBlock = openBlocks.Choose();
			else
				Debug.LogError("No open block for staff member to wander to!");
		}
		else
			randomBlock = BlockManager.Instance.GetBlockById(AssignedRoom.CenterCell.BlockId);

		if (randomBlock == null)
			return null;

		var result = PathManager.Instance.GetWanderingDestinationCell(randomBlock.BlockId);

		return result;
	}

	public override string GetLongDescription()
	{
		return GetShortDescription();
	}

	public override Sprite GetPortrait()
	{
		return PersonManager.GetStaffPortrait(PersonType, Gender, GetPortraitIndex());
	}
}
