/*
 * Defines serializable JSON containers that save live hospital game state and rebuild it on load:
 * grid items, quest progress, global boosters, warehouse, people, static layout, special patients
 * and player stats. Each container has a save side, a constructor or static factory that reads the
 * managers or a passed object, and a load side, an Init or Load method that writes the saved
 * values back. Before use, loaded containers go through UpdateLoadedContainer, which migrates data
 * from older saves. Containers are put through PrepareContainerForSave before being written. The
 * loaders run in a fixed order: grid before rooms and props, and staff before patients.
 */
using System;
using System.Collections.Generic; //List<T> and Comparison<T>
using Newtonsoft.Json; //JsonProperty and the likes
using UnityEngine;

/// <summary>
/// Holds a grid item's cell and rotation. The current format keeps them in the Coords array, while
/// the separate GridX, GridY and Rotation fields are the older layout, kept in step with Coords at
/// load time.
/// </summary>
[Serializable]
public class GridItemContainer : HospitalItemContainer {
	/// <summary>
	/// NullValueHandling.Ignore leaves these keys out of the JSON whenever they are null, so
	/// nulling them before a save writes only "coords".
	/// </summary>
	[JsonProperty("grid_x", NullValueHandling = NullValueHandling.Ignore)]
	public int? GridX;
	[JsonProperty("grid_y", NullValueHandling = NullValueHandling.Ignore)]
	public int? GridY;
	[JsonProperty("rotation", NullValueHandling = NullValueHandling.Ignore)]
	public int? Rotation;

	/// <summary>
	/// Layout is [center cell x, center cell y, rotation as int], always three entries when built
	/// here.
	/// </summary>
	[JsonProperty("coords")]
	public int[] Coords;

	public GridItemContainer () : base () {
	}

	/// <summary>
	/// A null gridItem leaves every field null; a later UpdateLoadedContainer would then turn
	/// Coords into {0, 0, 0}.
	/// </summary>
	public GridItemContainer (GridItem gridItem) : base () {
		if (gridItem == null) return;

		// Nulling the older fields keeps them out of the serialized output, so only Coords carries
		// the position.
		GridX = null;
		GridY = null;
		Rotation = null;

		Coords = new int[3];
		Coords[0] = gridItem.CenterCell.GridX;
		Coords[1] = gridItem.CenterCell.GridY;
		// Stores the numeric value of the rotation enum, which is how it is read back from
		// Coords[2].
		Coords[2] = (int) gridItem.CurrentItemRotation;

	}

	/// <summary>
	/// Container was loaded from an older version: update to current version
	/// Old containers had their fields loaded separately, while nowadays the values are loaded into the Coords array
	/// </summary>
	public override void UpdateLoadedContainer() {
		base.UpdateLoadedContainer ();
		// Null Coords means the older format. Example: GridX = 4, GridY missing, Rotation = 2
		// gives Coords {4, 0, 2}. Otherwise the older fields are filled from Coords, so code
		// reading GridX and GridY still sees values; this branch expects Coords to have at least
		// three entries.
		if (Coords == null) {
			Coords = new int[3];
			Coords[0] = GridX.GetValueOrDefault(); // 0 if null
			Coords[1] = GridY.GetValueOrDefault(); // 0 if null
			Coords[2] = Rotation.GetValueOrDefault(); // 0 if null
		} else {
			GridX = Coords[0];
			GridY = Coords[1];
			Rotation = Coords[2];
		}
	}
	
	public override void PrepareContainerForSave() {
		base.PrepareContainerForSave ();

		// After this call GridX, GridY and Rotation stay null until the next
		// UpdateLoadedContainer, so they are not usable between saving and reloading.
		GridX = null;
		GridY = null;
		Rotation = null;
	}
}

/// <summary>
/// Snapshot of quest state held statically in QuestManager and QuestTrigger. SavePlayerQuests
/// builds it from the managers, and InitPlayerQuests first migrates it and then pushes it back into
/// them.
/// </summary>
[Serializable]
public class QuestProgressContainer : DataContainer {
	
	[JsonProperty("tutorial_quest_index")]
	public int TutorialQuestIndex;

	[JsonProperty("daily_quest_timer")]
	public long DailyQuestTimer; // Time when new daily quests are chosen

	[JsonProperty("active_quests")]
	public List<QuestContainer> ActiveQuests;
	[JsonProperty("completed_quests")]
	public List<QuestContainer> CompletedQuests;
	[JsonProperty("completed_triggers")]
	public HashSet<QuestChainType> CompletedQuestTriggers;

	[JsonProperty("daily_challenge_rewards_claimed")]
	public bool DailyChallengeRewardsClaimed;
	/// <summary>
	/// -1 stands for no level recorded; InitPlayerQuests only initializes daily rewards when this
	/// is zero or more.
	/// </summary>
	[JsonProperty("daily_refresh_player_level")]
	public int DailyRefreshPlayerLevel = -1;

	[JsonConstructor]
	public QuestProgressContainer () : base () { }
	
	/// <summary> Stores the player's quest progress in a new container </summary>
	public static QuestProgressContainer SavePlayerQuests() {
		QuestProgressContainer questProgressContainer = new QuestProgressContainer ();

		if (QuestManager.ActiveQuests != null) {
			questProgressContainer.ActiveQuests = new List<QuestContainer> (QuestManager.ActiveQuests.Count);
			
			// A quest is saved as daily when it is a delta quest or its chain belongs to the Daily
			// category; the flag is passed as QuestContainer's second argument.
			HashSet<QuestChainType> dailyQuestTypes = QuestChainCategory.GetQuestChains( QuestChainCategoryType.Daily);

			for (int i = 0 ; i < QuestManager.ActiveQuests.Count ; i++) {
				Quest quest = QuestManager.ActiveQuests[i];
				bool isDailyQuest = quest.IsDeltaQuest || dailyQuestTypes.Contains(quest.ChainType);
				questProgressContainer.ActiveQuests.Add (new QuestContainer (quest, isDailyQuest));
			}
		}

		if( QuestManager.CompletedQuests != null ) {
			// CompletedQuests in the manager is keyed by chain type. It is flattened here into one
			// list, so the Count used as capacity is the number of chains, not of quests.
			questProgressContainer.CompletedQuests = new List<QuestContainer> ( QuestManager.CompletedQuests.Count );

			// Iterate over all chain types
			foreach( QuestChainType chainType in QuestManager.CompletedQuests.Keys ) {
				// Quests under the None chain are never saved.
				if( chainType == QuestChainType.None ) continue;
				List<Quest> quests = QuestManager.CompletedQuests[chainType];
				// Serialize all completed quests for this chain type
				for( int i = 0 ; i < quests.Count ; i++ ) {
					questProgressContainer.CompletedQuests.Add( new QuestContainer( quests[i], false ) );
				}
			}
		}

		if( QuestTrigger.CompletedQuestTriggers != null ) {
			// The triggers are copied into a new set rather than sharing the live one, so later
			// changes in QuestTrigger don't alter this snapshot.
			questProgressContainer.CompletedQuestTriggers = new HashSet<QuestChainType> ();
			foreach( QuestChainType chain in QuestTrigger.CompletedQuestTriggers ) {
				questProgressContainer.CompletedQuestTriggers.Add( chain );
			}
		}

		if( QuestManager.DailyQuestTimer != null ) {
			// Only the timer's end is kept, as a Unix timestamp; with no timer the field stays 0.
			questProgressContainer.DailyQuestTimer = TimeManager.DateTimeToUnixTimeStamp(QuestManager.DailyQuestTimer.EndTime);
		}

		questProgressContainer.DailyRefreshPlayerLevel = QuestManager.DailyRefreshPlayerLevel;
		questProgressContainer.DailyChallengeRewardsClaimed = QuestManager.DailyChallengeClaimed;

		return questProgressContainer;
	}

	/// <summary> Initializes the player's quests to the previously saved progress </summary>
	public void InitPlayerQuests () {
		// Migration runs first, so saves older than version 130 get their synthesized tutorial,
		// general and achievement quests before anything is pushed into QuestManager.
		UpdateLoadedContainer ();

		if (ActiveQuests != null) {
			// QuestManager is cleared only when saved active quests exist; with a null list,
			// whatever the manager already holds is kept.
			QuestManager.Clear ();
			for (int i = 0; i < ActiveQuests.Count; i++) {
				// Containers that fail to produce a Quest are skipped without notice.
				Quest questToAdd = ActiveQuests[i].CreateQuestFromContainer ();
				if (questToAdd != null) {
					QuestManager.AddActiveQuest (questToAdd, initQuest: false);
				}
			}
		}
		//check for completed quests
		if (CompletedQuests != null) {
			for (int i = 0; i < CompletedQuests.Count; i++) {
				Quest questToAdd = CompletedQuests[i].CreateQuestFromContainer ();
				if (questToAdd != null) {
					QuestManager.MarkQuestCompleted(questToAdd);
				}
			}
		}
		// check for completed quests triggers
		if (CompletedQuestTriggers != null && QuestTrigger.CompletedQuestTriggers != null) {
			foreach( QuestChainType trigger in CompletedQuestTriggers ) {
				QuestTrigger.CompletedQuestTriggers.Add(trigger);
			}
		}
		// The timer restarts from now and ends at the saved end time; a container that never
		// stored a timer carries 0 here.
		QuestManager.DailyQuestTimer = new TimeObject (start: TimeManager.Now, end: TimeManager.UnixTimeStampToDateTime(DailyQuestTimer));

		QuestManager.DailyChallengeClaimed = DailyChallengeRewardsClaimed;
		if( DailyRefreshPlayerLevel >= 0 ) {
			QuestManager.InitDailyQuestRewards(DailyRefreshPlayerLevel);
		}
	}

	/// <summary>
	/// The version comes from the static HospitalContainer.CurrentSaveVersion, not from this
	/// container, so migration follows the version of the whole loaded save. Example: 120 runs
	/// UpdatetoVersion130, 130 or higher runs nothing.
	/// </summary>
	public override void UpdateLoadedContainer() {
		base.UpdateLoadedContainer ();
		int loadedVersion = HospitalContainer.CurrentSaveVersion;

		if( loadedVersion < 130 ) {
			UpdatetoVersion130();
		}
	}

	/// <summary>
	/// Creates the three collections when missing so the helpers can add to them, then fills
	/// tutorial, general and achievement chains in that order.
	/// </summary>
	private void UpdatetoVersion130() {
		CrashManager.LogCrashlytics("Updating quest container to version 130");
		// Tutorial index has been deprecated and instead the new quest sub system has been implemented. We want to convert any existing save values to the new system.
		if( ActiveQuests == null ) {
			ActiveQuests = new List<QuestContainer>();
		}
		if( CompletedQuests == null ) {
			CompletedQuests = new List<QuestContainer>();
		}
		if( CompletedQuestTriggers == null ) {
			CompletedQuestTriggers = new HashSet<QuestChainType>();
		}

		InitNewTutorialQuests();
		InitNewGeneralQuests();
		InitAchievementQuests();

	}

	/// <summary>
	/// Converts the older TutorialQuestIndex into chain state. An index of -1 or at least the chain
	/// length marks every TutorialStart quest as completed, and an index from 0 to 2 makes that
	/// quest active. Example: index 1 activates TutorialStart quest 1 and adds no completed start
	/// quests.
	/// </summary>
	private void InitNewTutorialQuests() {
		// Start
		int tutorialStartQuestCount = QuestChain.GetQuestChain(QuestChainType.TutorialStart).GetLength();
		if( TutorialQuestIndex == -1 || TutorialQuestIndex >= tutorialStartQuestCount ) {
			// All start tutorial quests done
			for( int i = 0 ; i < tutorialStartQuestCount ; i++ ) {
				AddQuestAsCompleted(QuestChainType.TutorialStart, i );
			}
		}
		// Skip if not start quests are done
		if( TutorialQuestIndex >= 0 && TutorialQuestIndex < 3 ) { // 3 start quests in the tutorial
			ActiveQuests.Add( new QuestContainer(QuestChainType.TutorialStart, TutorialQuestIndex ) );
		}

		// Vip
		if( PlayerProfile.CurrentPlayer.Level >= HossimSettings.HelicopterUnlockLevel ) {
			AddQuestAsCompleted(QuestChainType.TutorialVip, 0 );
		}

		// Ambulance
		if(PlayerProfile.CurrentPlayer.Level >= HossimSettings.AmbulanceUnlockLevel ) {
			AddQuestAsCompleted(QuestChainType.TutorialAmbulance, 0 );
		}		

		// Research
		if(PlayerProfile.CurrentPlayer.Level >= 12 ) {
			AddQuestAsCompleted(QuestChainType.TutorialResearch, 0 );
		}		
	}
		

	/// <summary>
	/// Walks GeneralMain in order and looks only at the first goal of each quest. Quests whose
	/// first goal does not place a room are skipped, neither completed nor activated. The first
	/// quest whose room type has no placed room becomes active and stops the walk. Example: room A
	/// placed, room B not, so A's quest is completed, B's is active and later ones are untouched.
	/// The TreatPatients, Props and ProduceCures chains then always start at quest 0.
	/// </summary>
	private void InitNewGeneralQuests() {

		// Main
		QuestChain main = QuestChain.GetQuestChain(QuestChainType.GeneralMain);
		for( int i = 0 ; i < main.GetLength() ; i++ ) {
			QuestGoalDefinition goal = main.GetQuestDefinition(i).QuestGoals[0];
			// We need to check for the Room Place type
			PlaceRoomGoalDefinition roomPGoal = goal as PlaceRoomGoalDefinition;
			if( roomPGoal == null ) continue;
			// If we have any of the rooms required by the quest, we can mark it as done 
			if( RoomManager.GetPlacedRoomsCount(roomPGoal.RoomType, false) > 0 ) {
				AddQuestAsCompleted( QuestChainType.GeneralMain, i );
			} // else, active the quest
			else {
				ActiveQuests.Add( new QuestContainer( QuestChainType.GeneralMain, i ) );
				break;
			}
		}

		// TreatPatients
		ActiveQuests.Add( new QuestContainer( QuestChainType.GeneralTreatPatients, 0 ) );

		// Props
		ActiveQuests.Add( new QuestContainer(QuestChainType.GeneralProps, 0));
		
		// Cures
		ActiveQuests.Add( new QuestContainer(QuestChainType.GeneralProduceCures, 0));
	}

	/// <summary>
	/// Every chain in the Achievements category starts as active at quest 0, whatever the player
	/// has already done.
	/// </summary>
	private void InitAchievementQuests() {
		// Achievements
		HashSet<QuestChainType> chains = QuestChainCategory.GetQuestChains(QuestChainCategoryType.Achievements);

		foreach (QuestChainType chain in chains) {
			QuestChain.GetQuestChain (chain);
			ActiveQuests.Add (new QuestContainer(chain, 0));
		}
	}

	/// <summary>
	/// Adds to each collection only if it is non-null. Repeated calls for one chain add one list
	/// entry per index but a single set entry. Example: TutorialStart 0, 1 and 2 give three
	/// containers and one trigger.
	/// </summary>
	private void AddQuestAsCompleted(QuestChainType chain, int index ) {
		if( CompletedQuests != null ) {
			CompletedQuests.Add( new QuestContainer(chain, index ));
		}
		if( CompletedQuestTriggers != null ) {
			CompletedQuestTriggers.Add( chain );
		}
	}
}

/// <summary>
/// Saves the timed global booster slots and restores them by position into a HospitalGlobalEffects.
/// </summary>
[Serializable]
public class GlobalEffectsContainer : DataContainer {

	[JsonProperty("global_boosters")]
	public List<GlobalBoosterSlotContainer> GlobalBoosterSlots;

	/// <summary>
	/// A null argument leaves GlobalBoosterSlots null, and InitGlobalEffects then restores nothing.
	/// </summary>
	public GlobalEffectsContainer( HospitalGlobalEffects globalEffects ) : base() {
		if( globalEffects == null ) return;

		if( globalEffects.TimedBoosterSlots != null ) {
			List<GlobalTimedBoosterSlot> slots = globalEffects.TimedBoosterSlots.BoosterSlots;
			GlobalBoosterSlots = new List<GlobalBoosterSlotContainer>( slots.Count );
			for( int i = 0 ; i < slots.Count ; i++ ) {
				GlobalTimedBoosterSlot slot = slots[i];
				GlobalBoosterSlots.Add( new GlobalBoosterSlotContainer(slot));
			}
		}
	}

	/// <summary>
	/// Saved slot i initializes live slot i. Saved slots past the live count are created through
	/// AddNewSlot, and live slots past the saved count are left untouched. A null slot from
	/// AddNewSlot is skipped.
	/// </summary>
	public void InitGlobalEffects( HospitalGlobalEffects globalEffects ) {
		if( globalEffects == null) return;

		// load timed boosters
		if( GlobalBoosterSlots != null ) {
			GlobalBoosterSlotComponent comp = globalEffects.TimedBoosterSlots;
			for( int i = 0 ; i < GlobalBoosterSlots.Count ; i++ ) {
				GlobalTimedBoosterSlot slot = null;

				// if there are not enough booster slots saved into the container or we have none, create new ones
				if( i >= comp.BoosterSlots.Count ) {
					slot = comp.AddNewSlot();
				} else {
					slot = comp.BoosterSlots[i];
				}

				// init the slot from the contaienr
				if( slot != null ) {
					GlobalBoosterSlots[i].InitSlot( slot );
				}
			}

		}
	}
}

/// <summary>
/// One booster slot. Duration holds the absolute end time as a Unix timestamp, not a length of
/// time.
/// </summary>
[Serializable]
public class GlobalBoosterSlotContainer : DataContainer {
	[JsonProperty("item_type")]
	public WarehouseItemType ItemType;
	[JsonProperty("duration")]
	public long Duration;

	public GlobalBoosterSlotContainer( GlobalTimedBoosterSlot slot ) : base() {
		if( slot == null ) return;

		// Inactive slots are saved as NONE with 0, which InitSlot reads as nothing to restore.
		if( slot.IsActive ) {
			ItemType = slot.GetCurrentEquipment();
			Duration = TimeManager.DateTimeToUnixTimeStamp(slot.BoosterTimer.EndTime);
		} else {
			ItemType = WarehouseItemType.NONE;
			Duration = 0;
		}
	}

	/// <summary>
	/// Equips the saved item and runs the timer from now to the saved end, then marks the slot
	/// active; a NONE item leaves the slot as it is.
	/// </summary>
	public void InitSlot( GlobalTimedBoosterSlot slot ) {
		if( slot == null ) return;

		if( ItemType == WarehouseItemType.NONE ) return;

		slot.EquipItem( ItemType );
		slot.BoosterTimer.InitTimer(TimeManager.Now, TimeManager.UnixTimeStampToDateTime(Duration) );
		slot.IsActive = true;
	}
}

/// <summary>
/// Holds warehouse stock, production slots and the number of storage slots.
/// </summary>
[Serializable]
public class WarehouseContainer {
	[JsonProperty("warehouse")]
	public List<WarehouseItemType> WarehouseItems;

	[JsonProperty("production_slots")]
	public List<WarehouseProductionSlotContainer> ProductionSlots;

	[JsonProperty("storage_slots")]
	public int StorageSlots;

	[JsonConstructor]
	public WarehouseContainer() : base() {}

	public WarehouseContainer( Warehouse warehouse ) : base() {
		if( warehouse == null ) return;

		// Warehouse
		WarehouseItems = new List<WarehouseItemType>();
		// Stock is stored one list entry per unit: three units of an item become three identical
		// entries. Every enum value is queried, and those with no stock add nothing.
		foreach( WarehouseItemType item in EnumUtil.GetValues<WarehouseItemType>() ) {
			for( int n = warehouse.GetItemStocks(item) ; n > 0 ; n-- ) {
				WarehouseItems.Add(item);
			}
		}

		// Production
		ProductionSlots = new List<WarehouseProductionSlotContainer>();
		List<WarehouseProductionSlot> slots = warehouse.Production.ProductionSlots;
		for( int i = 0 ; i < slots.Count ; i++ ) {
			WarehouseProductionSlotContainer slotContainer = new WarehouseProductionSlotContainer( slots[i] );
			ProductionSlots.Add(slotContainer);
		}

		// Storages slots
		StorageSlots = warehouse.StorageSlots.Count;
	}

	/// <summary>
	/// Storage slots are grown first, then items are added, then production slots are restored by
	/// position.
	/// </summary>
	public void InitWarehouse( Warehouse warehouse ) {
		if( warehouse == null ) return;

		// Make sure we have the right amount of warehouse storages
		while( warehouse.StorageSlots.Count < StorageSlots ) {
			if( warehouse.StorageSlots.Count >= HossimSettings.MaxWarehouseStorageSlots ) break;
			warehouse.CreateNewStorageSlot();
		}

		// Fill Warehouse stocks
		if( WarehouseItems != null ) {
			for( int i = 0 ; i < WarehouseItems.Count ; i++ ) {
				WarehouseItemType itemType = WarehouseItems[i];
				// Filter wrong, empty and deprecated items
				if( WarehouseItemDefinition.GetItemDefinition(itemType) == null ) continue;

				// Each entry adds one unit, which rebuilds the counts flattened at save time.
				warehouse.AddItem( WarehouseItems[i], 1);
			}
		}


		// Fill Production Slots
		if( ProductionSlots != null ) {
			// Saved slot i initializes live slot i; any missing slots are appended straight to the
			// live ProductionSlots list before they are initialized.
			for( int i = 0 ; i < ProductionSlots.Count ; i++ ) {
				List<WarehouseProductionSlot> slots = warehouse.Production.ProductionSlots;
				// Check for unlocked slots created through purchases in the production menu
				if( i < slots.Count ) {
					WarehouseProductionSlot slot = slots[i];
					ProductionSlots[i].InitSlot( slot );
				} else {
					// Otherwise create new unlocked slots
					WarehouseProductionSlot slot = new WarehouseProductionSlot();
					slots.Add(slot);
					ProductionSlots[i].InitSlot( slot );
				}
			}
		}

	}
}

/// <summary>
/// Holds patients, hired staff and the hiring lists, with the time the hiring lists next refresh.
/// </summary>
[Serializable]
public class HospitalPeopleContainer {
	[JsonProperty("patients")]
	public List<PatientContainer> Patients;

	// Staff Containers
	[JsonProperty("doctors_nurses")]
	public List<DoctorContainer> Doctors;
	[JsonProperty("handymen")]
	public List<HandymanContainer> Handymen;

	[JsonProperty("hiring_list_doctors")]
	public List<DoctorContainer> HiringListDoctors;
	[JsonProperty("hiring_list_handymen")]
	public List<HandymanContainer> HiringListHandymen;
	[JsonProperty("hiring_list_refresh_time")]
	public long HiringListRefreshTime;


	#region Comparison methods
	/// <summary> Sorts patients by room and queue position upon loading </summary>
	private static Comparison<PatientContainer> PatientComparison = delegate(PatientContainer c1, PatientContainer c2)
	{
		// Equality on the nullable ids compares both value and null-ness; if only one is null, the
		// else branch compares 0 with the other value.
		if(c1.CurrentRoomId == c2.CurrentRoomId)
		{
			return c1.QueuePosition.GetValueOrDefault().CompareTo(c2.QueuePosition.GetValueOrDefault());
		}
		else
		{
			return c1.CurrentRoomId.GetValueOrDefault().CompareTo(c2.CurrentRoomId.GetValueOrDefault());
		}
	};
	#endregion


	#region Containter-related logic
	public HospitalPeopleContainer() : base() {

	}

	/// <summary>
	/// Gets all containers for one save game. Contains container for one hospital.
	/// </summary>
	public static HospitalPeopleContainer GetPeopleContainer() {
		HospitalPeopleContainer hospitalPeopleContainer = new HospitalPeopleContainer();

		hospitalPeopleContainer.SaveHospitalStaff();
		hospitalPeopleContainer.SaveHospitalPatients();
		
		return hospitalPeopleContainer;
	}

	/// <summary>Fetch all hospital patients and store them serialized in the containers patient list</summary>
	private void SaveHospitalPatients() {
		List<PatientContainer> patients = new List<PatientContainer>();
		
		// Null patients in the manager's list are skipped.
		for(int i = 0; i<PersonManager.PatientsInHospital.Count; i++) {
			Patient pat = PersonManager.PatientsInHospital[i];
			if(pat == null)  continue;
			PatientContainer container = new PatientContainer(pat);

			if( container != null ) {
				container.PrepareContainerForSave();
				patients.Add(container);
			}
		}

		Patients = patients;
	}


	/// <summary>Fetch all hospital staff and store them serialized in the containers staff lists</summary>
	private void SaveHospitalStaff() {
		Doctors = new List<DoctorContainer>();
		Handymen = new List<HandymanContainer>();

		// Doctors and nurses both go into Doctors as DoctorContainer, and handymen into Handymen.
		// Members that don't match the expected class are dropped.
		PersonType[] staffTypes = new PersonType[] {PersonType.Doctor, PersonType.Nurse, PersonType.Handyman};

		for(int i = 0; i < staffTypes.Length; i++)
		{
			List<Staff> currentStaffType = StaffManager.Instance.GetStaffMembersOfType(staffTypes[i]);
			if(currentStaffType == null)  continue;

			for(int j = 0; j < currentStaffType.Count; j++)
			{
				Staff hospitalStaff = currentStaffType[j];
				if(staffTypes[i] == PersonType.Doctor || staffTypes[i] == PersonType.Nurse) // Doctors or Nurses
				{
					Doctor doc = hospitalStaff as Doctor;
					if(doc != null) {
						DoctorContainer doctorContainer = new DoctorContainer(doc);
						doctorContainer.PrepareContainerForSave();
						Doctors.Add(doctorContainer);
					}
				}
				else if(staffTypes[i] == PersonType.Handyman) // Handymen
				{
					Handyman handy = hospitalStaff as Handyman;
					if(handy != null) {
						HandymanContainer handymanContainer = new HandymanContainer(handy);
						handymanContainer.PrepareContainerForSave();
						Handymen.Add(handymanContainer);
					}
				}
			}
		}

		// add available new staff
		HiringListDoctors = new List<DoctorContainer>();
		for( int i = 0 ; i < StaffHiringManager.DoctorSelection.Count ; i++ ) {
			DoctorContainer container = StaffHiringManager.DoctorSelection[i] as DoctorContainer;
			DoctorContainer copyContainer = JsonConvert.DeserializeObject<DoctorContainer>(container.ToJson());
			copyContainer.PrepareContainerForSave();
			HiringListDoctors.Add(copyContainer);
		}
		for( int i = 0 ; i < StaffHiringManager.NurseSelection.Count ; i++ ) {
			DoctorContainer container = StaffHiringManager.NurseSelection[i] as DoctorContainer;
			DoctorContainer copyContainer = JsonConvert.DeserializeObject<DoctorContainer>(container.ToJson());
			copyContainer.PrepareContainerForSave();
			HiringListDoctors.Add(copyContainer);
		}

		HiringListHandymen = new List<HandymanContainer>();
		for( int i = 0 ; i < StaffHiringManager.HandymanSelection.Count ; i++ ) {
			HandymanContainer container = StaffHiringManager.HandymanSelection[i] as HandymanContainer;
			HandymanContainer copyContainer = JsonConvert.DeserializeObject<HandymanContainer>(container.ToJson());
			copyContainer.PrepareContainerForSave();
			HiringListHandymen.Add(copyContainer);
		}

		// Only the refresh timer's end is stored, as a Unix timestamp.
		HiringListRefreshTime = TimeManager.DateTimeToUnixTimeStamp(StaffHiringManager.RefreshTimer.EndTime);
	}

	/// <summary> Loads all stored people (staff) </summary>
	public void LoadPeople() {
		LoadStaff();
		LoadPatients ();
	}

	private void LoadPatients() {
		// Sorts the stored list in place so patients are created in room and queue order.
		Patients.Sort(PatientComparison);

		for( int i = 0 ; i < Patients.Count ; i++ ) {
			PatientContainer container = Patients[i];

			if( container == null ) continue;
			container.UpdateLoadedContainer();
			Patient pat = container.CreatePatientFromContainer(loading: true);
		}
	}

	private void LoadStaff() {
		// Each staff container is migrated before its staff member is created.
		if( Doctors != null ) {
			for( int i = 0 ; i < Doctors.Count; i++ ) {
				DoctorContainer container = Doctors[i];
				
				if( container == null ) continue;
				container.UpdateLoadedContainer();
				container.CreateStaffFromContainer( loadedFromServer: true );
			}
		}

		if( Handymen != null ) {
			for( int i = 0; i < Handymen.Count ; i++ ) {
				HandymanContainer container = Handymen[i];
				
				if( container == null ) continue;
				container.UpdateLoadedContainer();
				container.CreateStaffFromContainer( loadedFromServer: true );
			}
		}

		// Load shop list
		if( HiringListDoctors != null ) {
			// Hiring candidates are migrated and handed back to StaffHiringManager in saved order,
			// nurses included in the doctors list.
			for( int i = 0 ; i < HiringListDoctors.Count ; i++ ) {
				HiringListDoctors[i].UpdateLoadedContainer();
				StaffHiringManager.AddStaffToList( HiringListDoctors[i] );
			}
		}
		if( HiringListHandymen != null ) {
			for( int i = 0 ; i < HiringListHandymen.Count ; i++ ) {
				HiringListHandymen[i].UpdateLoadedContainer();
				StaffHiringManager.AddStaffToList( HiringListHandymen[i] );
			}
		}

		// A positive time restores the saved end; 0, which older containers carry without the
		// field, starts a new timer instead.
		if( HiringListRefreshTime > 0 ) {
			StaffHiringManager.RefreshTimer = new TimeObject( TimeManager.Now, TimeManager.UnixTimeStampToDateTime(HiringListRefreshTime)); //containers chosen at a differnt time.
		} else {
			// for older containers that do not have a refresh timer yet
			StaffHiringManager.InitRefreshTimer();
		}
	}
	#endregion
	
}

/// <summary>
/// Holds the hospital layout: open blocks, placed and stored rooms, corridor props and dirty cells.
/// </summary>
[Serializable]
public class HospitalStaticContainer {
	[JsonProperty("blocks")]
	public List<int> UnlockedBlocks;
	[JsonProperty("rooms")]
	public List<RoomContainer> Rooms;
	[JsonProperty("props")]
	public List<PropContainer> Props;

	[JsonProperty("stored_rooms")]
	public List<StoredRoomContainer> StoredRooms;

	// Dirt
	[JsonProperty("filthy_cells_x")]
	public List<int> FilthyCellsX; // really need to double store those to guarantee loading from older diry cell containers
	/// <summary>
	/// Read in pairs with FilthyCellsX: entry i of both lists makes one cell.
	/// </summary>
	[JsonProperty("filthy_cells_y")]
	public List<int> FilthyCellsY;

	public HospitalStaticContainer () {}

	#region Container-related logic

	/// <summary> Gets all containers for one save game. Contains container for one hospital </summary>
	public static HospitalStaticContainer GetHospitalStaticContainer() {
        // Rooms, then props, then grid state are collected.
        HospitalStaticContainer hospitalStaticContainer = new HospitalStaticContainer();
		hospitalStaticContainer.SaveRooms();
		hospitalStaticContainer.SaveProps();
		hospitalStaticContainer.SaveGrid();

		return hospitalStaticContainer;
	}

	/// <summary> Fetch rooms from room manager and store them serialized in the HospitalContainer's room list</summary>
	private void SaveRooms() {
		// Placed rooms come first, then construction sites, all in one Rooms list.
		Rooms = new List<RoomContainer>();
		for(int i = 0; i < RoomManager.PlacedRooms.Count; i++)
		{
			RoomContainer roomContainer = new RoomContainer(RoomManager.PlacedRooms[i]);
			roomContainer.PrepareContainerForSave();
			Rooms.Add(roomContainer);
		}
		for(int i = 0; i < RoomManager.ConstructionSites.Count; i++)
		{
			RoomContainer roomContainer = new RoomContainer(RoomManager.ConstructionSites[i]);
			roomContainer.PrepareContainerForSave();
			Rooms.Add(roomContainer);
		}

		StoredRooms = new List<StoredRoomContainer>();
		// Stored rooms are already containers; they are prepared in place and the same objects are
		// added to the list.
		for( int i = 0 ; i < RoomManager.StoredRooms.Count ; i++ ) {
			RoomManager.StoredRooms[i].PrepareContainerForSave();
			StoredRooms.Add(RoomManager.StoredRooms[i]);
		}
	}

	/// <summary> Fetch corridor props and store them serialized in the HospitalContainer's room list</summary>
	private void SaveProps() {
		List<Prop> props = PropManager.GetCorridorProps();
		int propsLength = props.Count;
		Props = new List<PropContainer>();
		for(int i = 0; i < propsLength; i++)
		{
			PropContainer propContainer = new PropContainer(props[i]);
			propContainer.PrepareContainerForSave();
			Props.Add(propContainer);
		}
	}

	/// <summary> Fetch Grid hospital grid and store them serialized in the HospitalContainer's block list</summary>
	private void SaveGrid() 
	{
		// Save Unlocked Blocks
		List<GridBlock> open = BlockManager.Instance.GridBlocks.FindAll ( block => block != null && block.IsOpen );
		UnlockedBlocks = new List<int>();
		for(int i = 0; i < open.Count; i++)
		{
			UnlockedBlocks.Add(open[i].BlockId);
		}

		// Save Filthynesss
		FilthyCellsX = new List<int>();
		FilthyCellsY = new List<int>();
		// Every cell under every key is saved; the keys themselves are not stored.
		foreach( int key in FilthManager.FilthyCells.Keys ) {
			foreach( GridCell cell in FilthManager.FilthyCells[key] ) {
				FilthyCellsX.Add(cell.GridX);
				FilthyCellsY.Add(cell.GridY);
			}
		}
	}



	/// <summary> Loads all stored static content, note: this affects the scene and is not a lazy load </summary>
	public void LoadHospitalStatic()
	{
		// The grid loads first, opening blocks and refreshing corridors, before rooms and then
		// props are created.
		LoadGrid();
		LoadRooms();
		LoadProps();
	}

	private void LoadRooms() {
		for(int i = 0; i < Rooms.Count; i++)
		{
			RoomContainer container = Rooms[i];
			
			if(container == null) continue;			
			container.CreateRoomFromContainer();
		}

		if( StoredRooms != null ) {
			for( int i = 0 ; i < StoredRooms.Count ; i++ ) {
				// Stored rooms are recreated from type, level and stored equipment.
				RoomManager.StoreRoom( StoredRooms[i].RoomType, StoredRooms[i].Level, StoredRooms[i].GetStoredEquipmentItems() );
			}
		}
	}

	private void LoadProps() {
		for(int i = 0; i < Props.Count; i++)
		{
			PropContainer container = Props[i];

			if(container == null) continue;		
			// Props are migrated before creation; rooms here are created without a migration step.
			container.UpdateLoadedContainer();
			container.CreatePropFromContainer();
		}
	}

	private void LoadGrid()
	{
		// Ids that resolve to no block are skipped.
		for(int i = 0; i < UnlockedBlocks.Count; i++)
		{
			GridBlock b = BlockManager.Instance.GetBlockById(UnlockedBlocks[i]);
			if(b != null) b.IsOpen = true;
		}

		// Filthyness
		if( FilthyCellsX != null && FilthyCellsY != null )
		{
			// Reads only up to the shorter list. Example: 5 x values and 4 y values give 4 cells.
			// Since only positions are stored, every restored cell gets MaxCellFilth.
			for( int i = 0 ; i < FilthyCellsX.Count && i < FilthyCellsY.Count ; i++ ) {
				GridCell gridCell = GridManager.Instance.GetGridCell( FilthyCellsX[i], FilthyCellsY[i] );
				if( gridCell != null ){
					FilthManager.CellBecameFilthy( gridCell );
					gridCell.Filth = HossimSettings.MaxCellFilth;
				}
			}
		}

		// Corridors are refreshed after blocks are opened and filth is set.
		GridManager.Instance.UpdateBlockCorridors();
	}
	#endregion


}

/// <summary>
/// Holds a special patient generator's ambulance slots and waiting special patients.
/// </summary>
[Serializable]
public class SpecialPatientGeneratorContainer : DataContainer {
	[JsonProperty("ambulance_slots")]
	public List<AmbulanceSlotContainer> AmbulanceSlots;
	[JsonProperty("special_patients")]
	public List<PatientContainer> SpecialPatients;

	[JsonConstructor]
	public SpecialPatientGeneratorContainer() : base() {}

	public SpecialPatientGeneratorContainer(SpecialPatientGenerator generator) : base() {
		if( generator == null ) return;

		AmbulanceSlots = new List<AmbulanceSlotContainer>();
		for( int i = 0 ; i < generator.GetAmbulanceSlotsCount() ; i++ ) {
			AmbulanceSlot slot = generator.GetAmbulanceSlot(i);
			if( slot == null ) continue;

			AmbulanceSlots.Add( new AmbulanceSlotContainer(slot) );
		}

		SpecialPatients = new List<PatientContainer>();
		for( int i = 0 ; i < generator.GetSpecialPatientsCount() ; i++ ) {
			// The generator's patient containers are stored as the same objects, not copies.
			PatientContainer patientContainer = generator.GetSpecialPatient(i);
			if( patientContainer == null ) continue;

			SpecialPatients.Add( patientContainer );
		}
	}

	/// <summary>
	/// Saved slot i initializes live slot i, creating and adding a slot of the generator's type
	/// when one is missing.
	/// </summary>
	public void InitSpecialPatientGenerator( SpecialPatientGenerator generator ) {
		if( generator == null ) return;

		if( AmbulanceSlots != null ) {
			for( int i = 0 ; i < AmbulanceSlots.Count ; i++ ) {
				AmbulanceSlotContainer slotContainer = AmbulanceSlots[i];

				// if there are not enough slots, create new ones
				AmbulanceSlot slot = generator.GetAmbulanceSlot(i);
				if( slot == null ) {
					slot = new AmbulanceSlot(generator.GeneratorType);
					generator.AddAmbulanceSlot(slot);
				}

				// init ambulance slot
				if( slotContainer != null ) {
					slotContainer.InitAmbulanceSlot( slot );
				}
			}
		}
		
		// add special patient
		if( SpecialPatients != null ) {
			for( int i = 0 ; i < SpecialPatients.Count ; i++ ) {
				PatientContainer patientContainer = SpecialPatients[i];
				generator.AddSpecialPatient(patientContainer);
			}

			// Clean remove: Make sure we always have the same number of special patients as ambulance slots
			if( !generator.IsGeneratorLocked() ) {
				while( generator.GetSpecialPatientsCount() < generator.GetAmbulanceSlotsCount() ) {
					PatientContainer patientContainer = generator.CreateNewSpecialPatient();
					generator.AddSpecialPatient(patientContainer);
				}
			}

		} // else, no data was saved, so that's fine as well. Patients are generated upon adding slots on initialization.
	}
}


/// <summary>
/// Holds cure counters and per-illness stats. The constructor fills only the counters;
/// SaveIllnessStats must be called separately to fill IllnessStats.
/// </summary>
[Serializable]
public class PlayerStatsContainer : DataContainer {
	[JsonProperty("total_patients_cured")]
	public int TotalPatientsCured;

	[JsonProperty("special_patients_cured")]
	public int SpecialPatientsCured;

	[JsonProperty("vip_patients_cured")]
	public int VipPatientsCured;

	[JsonProperty("illness_stats")]
	public List<IllnessStatsContainer> IllnessStats;

	[JsonConstructor]
	public PlayerStatsContainer() : base () {}

	public PlayerStatsContainer( PlayerStats stats ) : base() {
		// A null stats object logs an error and leaves every counter at 0.
		if( stats == null ) {
			Debug.LogError("ERROR CREATING STATS CONTAINER");
			return;
		};

		TotalPatientsCured = stats.TotalPatientsCured;
		SpecialPatientsCured = stats.SpecialPatientsCured;
		VipPatientsCured = stats.VipPatientsCured;
	}

	
	/// <summary>
	/// Rebuilds IllnessStats from the dictionary, keeping only non-null entries that pass
	/// ShouldBeSaved; a null dictionary leaves the field as it was.
	/// </summary>
	public void SaveIllnessStats( Dictionary<IllnessType, IllnessStats> statsDict ) {
		if( statsDict == null  ) return;
		IllnessStats = new List<IllnessStatsContainer>();

		foreach( IllnessType illness in statsDict.Keys ) {
			IllnessStats stats = statsDict[illness];

			// don't save a zero value stats container
			if( stats != null && stats.ShouldBeSaved() ) {
				IllnessStatsContainer container = new IllnessStatsContainer(stats);
				IllnessStats.Add( container );
			}
		}
	}

	public void InitStats( PlayerStats stats ) {
		if( stats == null ) {
			Debug.LogError("ERROR LOADING STATS CONTAINER");
			return;
		}

		stats.TotalPatientsCured = TotalPatientsCured;
		stats.SpecialPatientsCured = SpecialPatientsCured;
		stats.VipPatientsCured = VipPatientsCured;

		// Illness Stats
		LoadIllnessStats ();
	}

	/// <summary>
	/// Each saved entry fetches the live stats object for its illness from PlayerStatsManager and
	/// writes its values into it.
	/// </summary>
	private void LoadIllnessStats() {
		if( IllnessStats != null ) {
			for( int i = 0 ; i < IllnessStats.Count ; i++ ) {
				IllnessStatsContainer container = IllnessStats[i];
				IllnessStats stats = PlayerStatsManager.GetIllnessStats( container.GetIllness() );
				container.InitStats( stats );
			}
		}
	}
}
