/*
 * Builds, starts and tears down the single hospital, and fast-forwards its simulation over a span
 * of elapsed time. InitHospital resets time in local play and initializes the managers. It opens
 * the starting region's blocks, then either lays out a fresh hospital from the starting layout or
 * loads the container kept by RememberHospitalContainer, and finally refreshes paths and curable
 * illnesses. ClearHospital empties the per-hospital managers, and DestroyHospital also destroys
 * block objects and drops several singletons. HospitalTimeSimulator rewinds ServerUTC, steps
 * people, rooms, props, the patient generator and one manager in fixed increments until time or
 * the iteration cap runs out, then puts the real clock back and keeps admission, cure and
 * reputation counts meanwhile.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class Hospital
{
	/// <summary>
	/// Set by RememberHospitalContainer and read by InitHospital; a newly registered player gets a
	/// new hospital even when a container is kept here, and a null value also leads to a new
	/// hospital.
	/// </summary>
	public static HospitalContainer DataContainer = null; // Used temporarily only to load the hospital.

	private static Hospital instance = null;
	private GridCell hospitalEntrance = null;

	/// <summary>
	/// Lazily creates the hospital on first read; DestroyHospital sets it to null through the
	/// private setter, so the next read builds a fresh Hospital whose entrance cache is empty.
	/// </summary>
	public static Hospital Instance {
		get { 
			if (instance == null) {
				instance = new Hospital(); 
			}
			return instance;
		}

		private set {
			instance = value;
		}
	}

	/// <summary>
	/// Resolves the entrance cell once and caches it. If the grid definition's entrance coordinates
	/// have no cell, it logs an error outside testing and falls back to cell (0, 0), and that
	/// fallback is cached as well.
	/// </summary>
	public GridCell HospitalEntrance {
		get {
			if (hospitalEntrance == null) {
				Vector2 coords = GridManager.Instance.CurrentGridDefinition.HospitalEntranceCoords;
				hospitalEntrance = GridManager.Instance.GetGridCell(coords);

				if (hospitalEntrance == null) {
					if(!HossimSettings.IsTesting) {
						Debug.LogError("Couldn't find lobby entrance! Make sure that the hospital entrance pathway has been created!");
					}
					hospitalEntrance = GridManager.Instance.GetGridCell(0, 0);
				}
			}
			return hospitalEntrance;
		}
	}

	#region ======= Creating and Clearing the Hospital

	/// <summary>
	/// Builds the grid from GridDefinition.GetCurrentGridDefinition(); the entrance lookup and
	/// OpenInitialBlock both read the grid through GridManager.Instance.
	/// </summary>
	public void CreateHospital() {
		GridManager.Instance.CreateGrid(GridDefinition.GetCurrentGridDefinition());
	}

	#endregion

	#region ======= Hospital Init

	/// <summary>
	/// Order matters here: managers are initialized first, then the starting region is opened, then
	/// the layout is loaded, and path state and curable illnesses are refreshed only once the
	/// layout is in place. TimeManager is initialized with 0 only in local play.
	/// </summary>
	public void InitHospital() {
		if (GameStateManager.LocalPlay) {
			TimeManager.Init(0);
		}
		InitHospitalManagers();
		OpenInitialBlock();

		if (PlayerProfile.CurrentPlayer.IsNewlyRegistered || DataContainer == null) {
			InitNewHospital();
		}
		else {
			InitHospitalFromContainer(DataContainer);
		}

		PathManager.Instance.GridStateChanged();
		IllnessManager.UpdateHospitalCurableIllnesses();
	}

	/// <summary>
	/// Lays out the starting grid (skipped while testing), then initializes the patient generator
	/// without a container, so it gets a fresh random seed. It then sets up tips, the starting
	/// quest and a tutorial reset.
	/// </summary>
	public void InitNewHospital()
	{
		SetupStartingHospitalGrid();
		PatientGenerator.Instance.Init();
		GeneralTipManager.InitNewHospital();
		QuestManager.InitStartingQuest();
		TutorialManager.Instance.Reset();
	}

	/// <summary>
	/// Initializes each hospital-wide manager in this fixed order. InitHospital calls it before any
	/// block is opened or any layout is loaded.
	/// </summary>
	private void InitHospitalManagers() {
		PathManager.Instance.Init();
		RoomWallManager.Init();
		StaffManager.Instance.Init();
		StaffHiringManager.InitHiringManager();
		IllnessManager.Init();
		SpecialSymptomManager.Init();
		TreatmentManager.Init();
		SpecialPatientGenerator.InitGenerators();
		CityPatientGroupManager.Instance.Init();
		PlayerStatsManager.Init();
		AnalyticsManager.Init();
		QuestManager.Init();
		CityEventManager.Init();
		PatientCommentManager.Instance.Init();
		PatientThoughtManager.Instance.Init();
		WarehouseItemDefinition.Init();
		GiftManager.Instance.Init();
		ResearchCraftManager.Instance.Init();
		WarehouseDailyStore.Instance.Init();
		BlueprintStore.Instance.Init();
		TutorialManager.Instance.Init();
		AchievementsManager.Instance.Init();
		VFXManager.Instance.Init();
		PatientThoughtDisplayManager.Instance.Init();
		FilthManager.Init();
		GeneralTipManager.Init();
		PaintShop.Instance.Init();
	}

	/// <summary>
	/// A null container is ignored; otherwise the container applies its stored state to this
	/// hospital.
	/// </summary>
	public void InitHospitalFromContainer(HospitalContainer container) {
		if (container == null) {
			return;
		}
		container.InitHospital(this);
	}

	/// <summary>
	/// Skipped while testing or on the testing grid. Otherwise the starting layout text asset is
	/// parsed into a container and loaded the same way a saved hospital is; if parsing yields null,
	/// nothing is placed.
	/// </summary>
	public void SetupStartingHospitalGrid() {
		if (!HossimSettings.IsTesting && !GridDefinition.UsingTestingGrid) {
			string startingLayoutString = ResourcesManager.Instance.StartingLayoutAsset.text;
			HospitalContainer container = HospitalContainer.LoadHospitalDataFromString(startingLayoutString);
			InitHospitalFromContainer(container);
		}
	}

	/// <summary>
	/// Opens every block of the grid definition's initially opened region. A missing region is
	/// reported to the crash log and no block opens; a missing block id is warned about and
	/// skipped, so the remaining blocks still open.
	/// </summary>
	public void OpenInitialBlock()
	{
		int startingRegion = GridManager.Instance.CurrentGridDefinition.GetInitiallyOpenedRegion();
		GridRegionDefinition regionDefinition = BlockManager.GetBlockRegionById(startingRegion);

		if (regionDefinition == null) {
			CrashManager.LogException("HospitalLoading", "Could not find starting region!");
			return;
		}

		List<int> blockIds = regionDefinition.GridBlocks;

		for(int i = 0; i < blockIds.Count; i++) {
			GridBlock block = BlockManager.Instance.GetBlockById(blockIds[i]);
			if(block == null) {
				Debug.LogWarning("Couldn't lay out the starting hospital layout - block with id " + blockIds[i] + " not found!");
				continue;
			}
			block.IsOpen = true;
		}
	}
	#endregion

	public static void RememberHospitalContainer(HospitalContainer container) {
		DataContainer = container;
	}

	#region ======= Model Initialization Methods

	/// <summary>
	/// Thin wrapper over GameController; id defaults to -1 and level to 0 when not given.
	/// </summary>
	public static Room CreateRoom(RoomType type, Vector2 pos, ItemRotation rotation, long id = -1, int level = 0) {
		return GameController.Instance.CompletelyPlaceRoom(type, pos, rotation, id, level);
	}

	/// <summary>
	/// Places a room as a construction site with the given start and end times; id defaults to -1.
	/// </summary>
	public static Room CreateConstructionSite(RoomType type, Vector2 pos, ItemRotation rotation, double constructionStartTime, 
	                                          double constructionEndTime, long id = -1) {
		return GameController.Instance.CompletelyPlaceConstructionSite(type, pos, rotation, constructionStartTime, constructionEndTime, id);
	}

	/// <summary>
	/// Places a prop with the given model variation, default 0, and an id defaulting to -1.
	/// </summary>
	public static Prop CreateProp(PropType type, Vector2 pos, ItemRotation rotation, int modelVariation = 0, long id = -1) {
		return GameController.Instance.CompletelyPlaceProp(type, pos, rotation, modelVariation, id);
	}
	#endregion

	/// <summary>
	/// Resets hospital content across managers while keeping their singletons. GameController goes
	/// back to idle first and id generators are reset last; managers whose instance may be null are
	/// checked before use.
	/// </summary>
	public static void ClearHospital() {
		if (GameController.Instance != null) {
			GameController.Instance.RevertToIdle();
		}
		if (GridManager.Instance != null) {
			GridManager.Instance.ResetGrid();
		}
		if (BlockManager.Instance != null) {
			BlockManager.Instance.ResetBlocks();
		}
		FilthManager.Clear();
		PersonManager.ClearPatients();
		PropManager.ClearProps();
		RoomManager.ClearRooms();
		if (StaffManager.Instance != null) {
			StaffManager.Instance.ClearStaff();
		}
		RoomWallManager.ClearRoomWalls();
		if (PatientThoughtManager.Instance != null) {
			PatientThoughtManager.Instance.ClearThoughts();
		}
		if (PatientThoughtDisplayManager.Instance != null) {
			PatientThoughtDisplayManager.Instance.ClearThoughtBubbles();
		}
		if (Warehouse.PlayerWarehouse != null) {
			Warehouse.PlayerWarehouse.ClearWarehouse();
		}
		PlayerStatsManager.Clear();
		HospitalGlobalEffects.Instance.Clear();
		WarehouseDailyStore.Instance.Clear();
		BlueprintStore.Instance.Clear();
		if (ResearchCraftManager.Instance != null) {
			ResearchCraftManager.Instance.Clear();
		}
		QuestManager.Clear();
		AnalyticsManager.Clear();
		if (HospitalAlertManager.Instance != null) {
			HospitalAlertManager.Instance.ClearAlerts();
		}
		if (GiftManager.Instance != null) {
			GiftManager.Instance.Clear();
		}
		IllnessManager.Clear();
		if (VFXManager.Instance != null) {
			VFXManager.Instance.Clear();
		}
		if (PatientBlockerManager.Instance != null) {
			PatientBlockerManager.Instance.ClearBlockers();
		}
		if (PatientGenerator.Instance != null) {
			PatientGenerator.Instance.ClearGenerator();
		}
		if (PremiumSaleManager.Instance != null) {
			PremiumSaleManager.Instance.Clear();
		}

		SpecialPatientGenerator.ClearGenerators();
		CityEventManager.Clear();

		SceneController.ResetIdGenerators();
	}

	/// <summary>
	/// Full teardown: clears the Instance, runs ClearHospital, destroys every block's game object
	/// and empties the block list, clears neighbour, Facebook and league data, then nulls the
	/// PatientGenerator, BlockManager and GridManager singletons and clears ResourcesManager.
	/// </summary>
	public static void DestroyHospital() {
		if (Hospital.Instance == null) {
			return;
		}
		Instance = null;

		Hospital.ClearHospital();
		if (BlockManager.Instance != null) {
			for (int i = 0; i < BlockManager.Instance.GridBlocks.Count; i++) {
				BlockManager.Instance.GridBlocks[i].BlockGameObject.Destroy();
			}
			BlockManager.Instance.GridBlocks.Clear();
		}

		NeighbourRequestManager.Clear();
		FacebookManager.ClearCache();
		LeagueManager.Instance.Clear();

		// PatientGenerator's getter recreates an instance on next access, and that new instance
		// needs Init before it can generate.
		PatientGenerator.Instance = null;
		BlockManager.Instance = null;
		GridManager.Instance = null;

		ResourcesManager.Instance.Clear();
	}
}

/// <summary>
/// Static-only simulator; every field is static, so only one simulation runs at a time.
/// </summary>
public class HospitalTimeSimulator : MonoBehaviour
{
	/// <summary>
	/// Kept non-negative by SetSecondsToSimulate; negative input becomes 0.
	/// </summary>
	private static float SecondsToSimulate = 0;
	public static float SimulationTimeStep = 0; // Current step for the simulation
	public static float RemainingTime;

	/// <summary>
	/// Cap per DoSimulation pass; CurrentIteration is reset at start and between the coarse and
	/// fine passes, so a split run can take up to 3000 steps.
	/// </summary>
	public const int MaxLoopIterations = 1500;
	private static int CurrentIteration;

	public const float MinTimeStep = 1;
	public const float FineSimulationTime = 1500; // Any time after this will be simulated in larger time steps

	/// <summary>
	/// Simulated span at which CalculateMaxPatientsToAdmit reaches its full cap.
	/// </summary>
	public const float MaxPatientsSimulationTime = 14400;

	/// <summary>
	/// Real server time saved by SetTime before rewinding, and written back by RestoreTime.
	/// </summary>
	private static DateTime trueNowUtc;

	#region Related to Patient Generator and Simulation

	/// <summary>
	/// Compared with RemainingTime, so the generator only runs during the final GeneratorStartTime
	/// seconds of a simulation.
	/// </summary>
	public static float GeneratorStartTime = 0.0f; // At which timeframe should we start generating people
	public static int MaxPatientsToAdmit = 0;

	#endregion

	#region Stats

	public static int PatientsAdmitted;
	public static int PatientsCured;
	public static int PatientsCureFailed;

	public static long ReputationGained;
	public static long ReputationLost;

	#endregion

	/// <summary>
	/// Spreads the span over FineSimulationTime steps, never below 1 second. Example: 3000 s gives
	/// 2 s steps; 600 s gives 0.4, raised to 1 s.
	/// </summary>
	public static float DetermineTimeStep(float timeToSimulate) {
		float timeStep = Mathf.Max(timeToSimulate / HospitalTimeSimulator.FineSimulationTime, MinTimeStep);

		return timeStep;
	}

	public static void SetSecondsToSimulate(float value) {
		if(value < 0) {
			value = 0;
		}
		SecondsToSimulate = value;
	}

	public static float GetSecondsToSimulate() {
		return SecondsToSimulate;
	}

	/// <summary>
	/// Spans above 1500 s are split. Example with 7200 s: the coarse pass uses a 3.8 s step (5700 /
	/// 1500) and stops at its 1500-iteration cap with 1500 s left. The fine pass then runs those at
	/// 1 s steps. IsSimulatingTime is cleared before FinishHTS restores the clock.
	/// </summary>
	public static void SimulateHospital() {

		InitHTS();

		if (SecondsToSimulate > HospitalTimeSimulator.FineSimulationTime) {

			float fineTime = HospitalTimeSimulator.FineSimulationTime;
			float coarseTime = SecondsToSimulate - fineTime;

			DoSimulation(coarseTime);

			CurrentIteration = 0;

			DoSimulation(fineTime);
		}
		else {
			DoSimulation(SecondsToSimulate);
		}

		GameStateManager.IsSimulatingTime = false;
		FinishHTS();
	}

	/// <summary>
	/// The loop ends on the shared RemainingTime or the iteration cap, not on the time argument.
	/// Each step advances people, rooms, props, generator and managers, then moves ServerUTC
	/// forward by the step; the last step can push RemainingTime below zero.
	/// </summary>
	private static void DoSimulation(float time) {

		SimulationTimeStep = DetermineTimeStep(time);

		while(ShouldContinueLooping()) {

			CurrentIteration++;
			RemainingTime -= SimulationTimeStep;

			SimulatePeopleTime(SimulationTimeStep);
			SimulateRoomTime(SimulationTimeStep);
			SimulatePropTime(SimulationTimeStep);
			SimulateGeneratorTime(SimulationTimeStep);
			SimulateManagersTime(SimulationTimeStep);
			TimeManager.ServerUTC = TimeManager.ServerUTC.AddSeconds(SimulationTimeStep);
		}
	}

	/// <summary>
	/// SetTime runs before DetermineGeneratorStartTime, so the generator timers are set from the
	/// rewound clock. IsSimulatingTime is already true then, so the admission delay is doubled.
	/// </summary>
	private static void InitHTS() {
		GameStateManager.IsSimulatingTime = true;
		RemainingTime = SecondsToSimulate;
		CurrentIteration = 0;
		SetTime();
		PatientGenerator.Instance.SessionGeneratedPatients = 0;
		DetermineGeneratorStartTime();
		InitStats();
	}

	/// <summary>
	/// Example: 600 s to simulate moves ServerUTC ten minutes earlier, and stepping brings it back
	/// toward the saved time.
	/// </summary>
	private static void SetTime() {
		trueNowUtc = TimeManager.ServerUTC;
		DateTime futureTime = TimeManager.ServerUTC.AddSeconds(-SecondsToSimulate);
		TimeManager.ServerUTC = futureTime;
	}

	public static void FinishHTS() {
		RestoreTime();
		PatientGenerator.Instance.SessionGeneratedPatients = 0;
		GeneratorStartTime = 0.0f;
	}

	private static void RestoreTime() {
		TimeManager.ServerUTC = trueNowUtc;
	}

	#region ====== Looping
	public static bool ShouldContinueLooping() {
		if (RemainingTime <= 0) {
			return false;
		}
		if (CurrentIteration >= MaxLoopIterations) {
			return false;
		}

		return true;
	}
	#endregion

	#region ====== Specific things to simulate

	/// <summary>
	/// Skips null patients and staff; staff is visited type by type through the keys of
	/// StaffMembers.
	/// </summary>
	public static void SimulatePeopleTime(float delta) {
		for (int i = 0; i < PersonManager.PatientsInHospital.Count; i++) {
			Patient patient = PersonManager.PatientsInHospital[i];
			if(patient == null) {
				continue;
			}
			patient.UpdateStep(delta);
		}

		foreach (PersonType pType in StaffManager.Instance.StaffMembers.Keys) {
			List<Staff> staff = StaffManager.Instance.GetStaffMembersOfType(pType);
			for (int i = 0; i < staff.Count; i++) {
				Staff locStaff = staff[i];
				if (locStaff != null) {
					locStaff.UpdateStep(delta);
				}
			}
		}
	}

	public static void SimulateRoomTime(float delta) {
		for (int i = 0; i < RoomManager.PlacedRooms.Count; i++) {
			Room room = RoomManager.PlacedRooms[i];
			if(room == null) {
				continue;
			}
			room.UpdateStep(delta);
		}
	}

	public static void SimulatePropTime(float delta) {
		for(int i = 0; i < PropManager.PlacedProps.Count; i++) {
			Prop prop = PropManager.PlacedProps[i];
			if(prop == null) {
				continue;
			}
			prop.UpdateStep(delta);
		}
	}

	/// <summary>
	/// Example: with 7200 s to simulate and GeneratorStartTime 690, the generator is stepped only
	/// once less than 690 s remain.
	/// </summary>
	public static void SimulateGeneratorTime(float delta) {
		if (RemainingTime < GeneratorStartTime) {
			PatientGenerator.Instance.UpdateStep();
		}
	}

	/// <summary>
	/// Window = admission cap × generation speed × simulation speed modifier × 1.15, capped at the
	/// simulated span. Example: cap 20 and a combined speed of 30 give 600 × 1.15 = 690 s. Both
	/// generator timers are then restarted.
	/// </summary>
	private static void DetermineGeneratorStartTime() {
		MaxPatientsToAdmit = CalculateMaxPatientsToAdmit(SecondsToSimulate, PlayerProfile.CurrentPlayer.Level);
		float patientGenSpeed = HossimSettings.PatientGenerationSpeed * HossimSettings.TimeSimulationGenerationSpeedMod;

		GeneratorStartTime = MaxPatientsToAdmit * patientGenSpeed;
		GeneratorStartTime *= 1.15f;
		GeneratorStartTime = Mathf.Min(GeneratorStartTime, SecondsToSimulate);

		PatientGenerator.Instance.InitNextPatientGenerationTime();
		PatientGenerator.Instance.InitNextHospitalAdmissionTime();
	}

	/// <summary>
	/// Allows up to four times the level limit, scaled by the share of 14400 s simulated and
	/// truncated. Example: level limit 10 over 3600 s gives 40 × 0.25 = 10; any span of 14400 s or
	/// more gives 40.
	/// </summary>
	public static int CalculateMaxPatientsToAdmit(float time, int playerLevel) {
		int levelLimit = PatientGenerator.GetMaxNumberOfPatients(playerLevel);

		int fullExtendedLevelLimit = 4;
		int extendedLevelLimit = levelLimit * fullExtendedLevelLimit;

		float percentComplete = time / MaxPatientsSimulationTime;
		percentComplete = Mathf.Clamp(percentComplete, 0, 1);

		return (int)(extendedLevelLimit * percentComplete);
	}

	/// <summary>
	/// Only MobusiImplementation is stepped, and only when it exists.
	/// </summary>
	private static void SimulateManagersTime(float timeDelta) {
		if (MobusiImplementation.Instance != null) {
			MobusiImplementation.Instance.UpdateStep();
		}
	}

	#endregion

	#region ============ Stats

	/// <summary>
	/// PatientsAdmitted starts from the patients already present, not from zero.
	/// </summary>
	public static void InitStats() {
		PatientsAdmitted = PersonManager.PatientCount;
		PatientsCured = 0;
		PatientsCureFailed = 0;
		ReputationGained = 0;
		ReputationLost = 0;
	}

	/// <summary>
	/// These counters change only while a simulation is running.
	/// </summary>
	public static void PatientAdmitted() {
		if (!GameStateManager.IsSimulatingTime) {
			return;
		}
		PatientsAdmitted++;
	}

	public static void PatientCured() {
		if (!GameStateManager.IsSimulatingTime) {
			return;
		}
		PatientsCured++;
	}

	public static void PatientCureFailed() {
		if (!GameStateManager.IsSimulatingTime) {
			return;
		}
		PatientsCureFailed++;
	}

	/// <summary>
	/// Positive amounts add to ReputationGained; zero or negative amounts are subtracted, so
	/// ReputationLost grows by the magnitude. Example: -5 adds 5 to ReputationLost.
	/// </summary>
	public static void PlayerGainedReputation(long amount) {
		if (!GameStateManager.IsSimulatingTime) {
			return;
		}
		if (amount > 0) {
			ReputationGained += amount;
		}
		else {
			ReputationLost -= amount;
		}
	}

	#endregion
}
