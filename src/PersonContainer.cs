/*
 * Serializable snapshot of a person for saving and loading. The name is stored only as Info, three
 * ints (first-name index, surname index, gender code), and the position only as Coords.
 * PrepareContainerForSave clears Name, Gender, GridX and GridY, and UpdateLoadedContainer rebuilds
 * them from Info and Coords after loading. The Person constructor captures a live person, and
 * InitPerson applies a loaded container back to one, resolving the saved room and prop ids through
 * their managers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
public class PersonContainer : HospitalItemContainer
{
	[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
	public string Name;

	[JsonProperty("gender", DefaultValueHandling = DefaultValueHandling.Ignore)]
	public PersonGender Gender;

	/// <summary>
	/// Index 0 picks from the male or female first-name pool, index 1 from SurnamePool, and index 2
	/// holds the gender as an int.
	/// </summary>
	[JsonProperty("info")]
	public int[] Info;

	[JsonProperty("happiness")]
	public int Happiness;

	[JsonProperty("grid_x", NullValueHandling = NullValueHandling.Ignore)]
	public int? GridX;

	[JsonProperty("grid_y", NullValueHandling = NullValueHandling.Ignore)]
	public int? GridY;

	[JsonProperty("current_prop_id", NullValueHandling = NullValueHandling.Ignore)]
	public long? CurrentPropId;

	[JsonProperty("current_room_id", NullValueHandling = NullValueHandling.Ignore)]
	public long? CurrentRoomId;

	/// <summary>
	/// Grid cell as [x, y]; null when the person had no current cell.
	/// </summary>
	[JsonProperty("coords", NullValueHandling = NullValueHandling.Ignore)]
	public int[] Coords;

	/// <summary>
	/// Info indexes point into these lists, so reordering or removing entries changes the names of
	/// saved people; out-of-range indexes fall back to entry 0 in FormName.
	/// </summary>
	public static readonly List<string> MaleNamePool = new List<string>
	{
		"Al", "Aliester", "Albert", "Alphonse", "Allan", "Ambrose", "Avery", "Ben", "Bill", "Brian",
		"Bryce", "Byron", "Borat", "Charles", "Dan", "Darius", "Daniel", "Eugene", "George", "Horatio",
		"Ivanho", "Jack", "Larry", "Michael", "Mark", "Marco", "Noah", "Oliver", "Peter", "Robert",
		"Raul", "Ryan", "Sean", "Tarma", "Ted", "Victor", "Vince", "Virgil", "Zachary", "Adam",
		"Andreas", "Angelo", "Gabriel", "Ethan", "Luis", "Javier", "Juan", "Julian", "Manuel", "Mateo",
		"Maksim", "Nicolas", "Ryo", "Samuel"
	};

	public static readonly List<string> FemaleNamePool = new List<string>
	{
		"Abigail", "Angela", "Ada", "Alice", "Catherine", "Courtney", "Charlotte", "Debrah", "Emma", "Eri",
		"Erica", "Emily", "Fio", "Fumiko", "Helen", "Ingrid", "Isabella", "Karen", "Jasmine", "Lily",
		"Madison", "Marie", "Marina", "Morgan", "Nadine", "Naomi", "Petra", "Sharon", "Scarlett", "Sophie",
		"Stephanie", "Vanessa", "Yvonne", "Amelia", "Celine", "Christina", "Darya", "Elena", "Hannah", "Julia",
		"Kaede", "Lea", "Lena", "Laura", "Maya", "Nadia", "Nina", "Sarah"
	};

	public static readonly List<string> SurnamePool = new List<string>
	{
		"Anderson", "Bourne", "Brown", "Cobb", "Connell", "Cooke", "Cooper", "Cox", "Darlington", "Dickinson",
		"Emerson", "Evans", "Gia", "Glover", "Harris", "Hernandez", "Hunt", "Iverson", "Jackson", "Kent",
		"Knowles", "McCall", "McLaughlin", "Moore", "ONeal", "Pierce", "Potter", "Rogers", "Roth", "Rubio",
		"Schofield", "Sjorensen", "Sykes", "Tennant", "Trujillo", "Trump", "Turner", "Underwood", "Vang", "Vasquez",
		"Venders", "Whittaker", "Woodward", "Zeman", "Ziegler", "Bauer", "Bernard", "Dubois", "Dupont", "Durand",
		"Ivanov", "Jacobs", "Jensen", "Jacobsen", "Korhonen", "Kowalski", "Laine", "Larsen", "Laurent", "Mayer",
		"Nielsen", "Novak", "Petrov", "Popovski", "Santos", "Silva", "Virtanen", "Weber"
	};

	public PersonContainer()
	{
	}

	public PersonContainer(Person person)
	{
		if (!(person == null))
		{
			ItemId = person.PersonId;
			Info = new int[3]
			{
				person.Info[0],
				person.Info[1],
				person.Info[2]
			};
			// Happiness is cast to int, dropping any fraction.
			Happiness = (int)person.Happiness;
			if (person.CurrentCell != null)
			{
				Coords = new int[2]
				{
					person.CurrentCell.GridX,
					person.CurrentCell.GridY
				};
			}
			else
			{
				Coords = null;
			}
			if (person.CurrentTargetRoom != null)
			{
				CurrentRoomId = person.CurrentTargetRoom.ItemId;
			}
			else
			{
				CurrentRoomId = null;
			}
			if (person.CurrentTargetProp != null)
			{
				CurrentPropId = person.CurrentTargetProp.ItemId;
				// When the person stands on the target prop's center cell, the prop's current
				// interaction cell is recorded in GridX/GridY.
				if (person.CurrentCell == person.CurrentTargetProp.CenterCell && person.CurrentTargetProp.CurrentInteractionCell != null)
				{
					GridX = person.CurrentTargetProp.CurrentInteractionCell.GridX;
					GridY = person.CurrentTargetProp.CurrentInteractionCell.GridY;
				}
			}
			else
			{
				CurrentPropId = null;
			}
		}
	}

	public virtual void InitPerson(Person person)
	{
		if (!(person == null))
		{
			person.PersonId = ItemId;
			// Starts at the hospital entrance and moves to the saved grid cell only if both
			// coordinates are present, neither is -1, and they resolve to a cell.
			person.CurrentCell = Hospital.Instance.HospitalEntrance;
			person.Name = Name;
			person.Gender = Gender;
			// Info must hold at least three entries.
			person.Info = new int[3]
			{
				Info[0],
				Info[1],
				Info[2]
			};
			person.Happiness = Happiness;
			person.MovementSpeed = HossimSettings.PersonMovementSpeed;
			person.CurrentPersonState = Person.PersonState.Idle;
			if (GridX.HasValue && GridX != -1 && GridY.HasValue && GridY.Value != -1)
			{
				GridCell gridCell = GridManager.Instance.GetGridCell(GridX.Value, GridY.Value);
				if (gridCell != null)
				{
					person.CurrentCell = gridCell;
				}
			}
			// Both -1 and null mean no saved prop or room; an id that no longer resolves is
			// logged, and this method leaves that target unset.
			if (CurrentPropId.HasValue && CurrentPropId.Value != -1)
			{
				Prop propById = PropManager.GetPropById(CurrentPropId.Value);
				if (propById != null)
				{
					person.CurrentTargetProp = propById;
				}
				else
				{
					Debug.LogError(person.GetName() + " couldn't find prop with ID " + CurrentPropId);
				}
			}
			if (CurrentRoomId.HasValue && CurrentRoomId.Value != -1)
			{
				Room roomById = RoomManager.GetRoomById(CurrentRoomId.Value, false);
				if (roomById != null)
				{
					person.CurrentTargetRoom = roomById;
				}
				else
				{
					Debug.LogError("Couldn't find room with ID " + CurrentRoomId);
				}
			}
			// The model's name label is set last, from the person's GetName.
			person.ModelController.SetName(person.GetName());
		}
	}

	public static int[] GenerateRandomInfo(PersonGender gender)
	{
		// For example, a male gets [random male-pool index, random surname index, (int)Male].
		int[] nameIndexes = new int[3];
		if (gender == PersonGender.Male)
		{
			nameIndexes[0] = Random.Range(0, MaleNamePool.Count);
		}
		else
		{
			nameIndexes[0] = Random.Range(0, FemaleNamePool.Count);
		}
		nameIndexes[1] = Random.Range(0, SurnamePool.Count);
		nameIndexes[2] = (int)gender;
		return nameIndexes;
	}

	public static string FormName(int[] indexes)
	{
		string text = string.Empty;
		// Only gender code 1 selects the male pool; any other code uses the female pool. Indexes
		// past the end of a pool fall back to 0, so surname index 80 picks the first surname.
		if (indexes[2] == 1)
		{
			int index = indexes[0];
			if (index >= MaleNamePool.Count)
			{
				index = 0;
			}
			text = MaleNamePool[index];
		}
		else
		{
			int femaleNameIndex = indexes[0];
			if (femaleNameIndex >= FemaleNamePool.Count)
			{
				femaleNameIndex = 0;
			}
			text = FemaleNamePool[femaleNameIndex];
		}
		int surnameIndex = indexes[1];
		if (surnameIndex >= SurnamePool.Count)
		{
			surnameIndex = 0;
		}
		string surname = SurnamePool[surnameIndex];
		return text + " " + surname;
	}

	public override void UpdateLoadedContainer()
	{
		base.UpdateLoadedContainer();
		// Data without Info gets a random name for the stored Gender; otherwise Gender is restored
		// from Info[2]. Name is always rebuilt from the indexes.
		if (Info == null)
		{
			Info = GenerateRandomInfo(Gender);
		}
		else
		{
			Gender = (PersonGender)Info[2];
		}
		Name = FormName(Info);
		// Data without Coords fills it from GridX/GridY, with missing values becoming 0; otherwise
		// GridX/GridY are restored from Coords.
		if (Coords == null)
		{
			Coords = new int[2]
			{
				GridX.GetValueOrDefault(),
				GridY.GetValueOrDefault()
			};
			return;
		}
		GridX = Coords[0];
		GridY = Coords[1];
	}

	public override void PrepareContainerForSave()
	{
		base.PrepareContainerForSave();
		// These fields are derived on load, and Name, GridX and GridY are left out of the output
		// by NullValueHandling.Ignore while null.
		Name = null;
		Gender = PersonGender.NONE;
		GridX = null;
		GridY = null;
	}

	public virtual Sprite GetPortrait()
	{
		return null;
	}
}
