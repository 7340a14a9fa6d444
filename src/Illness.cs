/*
 * Describes one illness: how fast patients lose health, the reputation it needs, the rooms a
 * patient visits and the warehouse items that cure it. Name and Description store localization
 * keys and resolve them through LocalizationManager on every read. The last room in RoomsToVisit
 * is the treatment room, and GetMissingRooms asks RoomManager which required rooms are not placed
 * yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Illness
{
	private string nameKey;
	private string descriptionKey;
	public float HealthLossAmount = 1;
	public int RequiredReputation;
	public int AverageStartingHealth;
	public float HealthLossInterval;
	public List<RoomType> RoomsToVisit;
	public IllnessType IllnessType;
	public IllnessClass IllnessClass = IllnessClass.Regular;//For spread sick mode.
	public List<WarehouseItemType> EffectiveCures;

	public Illness(string name, string description, IllnessType type, int startingHealth, float healthLossTime, 
				   float healthLossAmount,int requiredReputation, List<RoomType> roomsToVisit = null,
				   List<WarehouseItemType> effectiveCures = null, IllnessClass illnessClass = IllnessClass.Regular)
	{
		Name = name;
		Description = description;
		IllnessType = type;
		AverageStartingHealth = startingHealth;
		HealthLossInterval = healthLossTime;
		HealthLossAmount = healthLossAmount;
		RequiredReputation = requiredReputation;
		RoomsToVisit = roomsToVisit;
		// Null lists become empty ones, so later code can read them without null checks.
		if(RoomsToVisit == null)
		{
			RoomsToVisit = new List<RoomType>();
		}
		EffectiveCures = effectiveCures;
		if(EffectiveCures == null)
		{
			EffectiveCures = new List<WarehouseItemType>();
		}
		IllnessClass = illnessClass;
	}

	public string Name
	{
		get
		{
			// Returns translated text, so reading Name and assigning it back would store that text
			// as the key.
			return LocalizationManager.GetText(nameKey);
		}
		set
		{
			nameKey = value;
		}
	}
	
	public string Description
	{
		get
		{
			return LocalizationManager.GetText(descriptionKey);
		}
		set
		{
			descriptionKey = value;
		}
	}

	public virtual RoomType TreatmentRoomType
	{
		get
		{
			// Example: a RoomsToVisit of [A, B] gives B, and an empty list gives Pharmacy.
			if(RoomsToVisit == null || ListExtensions.IsEmpty(RoomsToVisit)) 
			{
				return RoomType.Pharmacy;
			}

			return RoomsToVisit[RoomsToVisit.Count - 1];
		}
	}

	public virtual bool CanBeCured()
	{
		return true;
	}

	public bool IsCureEffective(WarehouseItemType itemType)
	{
		return EffectiveCures != null && EffectiveCures.Contains(itemType);
	}

	public List<RoomType> GetMissingRooms()
	{
		List<RoomType> listOfMissingRooms = new List<RoomType>();

		if(RoomsToVisit == null) return listOfMissingRooms;

		for(int i = 0; i < RoomsToVisit.Count; i++)
		{
			RoomType current = RoomsToVisit[i];
			int placedRoomsCount = RoomManager.GetPlacedRoomsCount(current, false);
			// A room type listed twice and not placed is added twice.
			if(placedRoomsCount <= 0)
			{
				listOfMissingRooms.Add(current);
			}
		}

		return listOfMissingRooms;
	}

	public class IllnessComparer : IEqualityComparer<Illness>
	{
		/// <summary>
		/// Equality and hash both use only IllnessType, so two instances of one type count as one
		/// in sets and dictionaries.
		/// </summary>
		public bool Equals(Illness x, Illness y)
		{
			return x.IllnessType == y.IllnessType;
		}
		
		public int GetHashCode(Illness obj)
		{
			return (int)obj.IllnessType;
		}
	}
}
