using UnityEngine;

// The game's switches and balance values. Times are in seconds, prices of slots and instant actions in diamonds.
public static class HossimSettings
{
    // Run switches: tests and the host set these; the real game runs with all of them off.
    public static bool IsTesting = false;
    public static bool IsDebug = false;
    public static bool EditorSkipEnabled = false;
    // Login starts by itself; the debug login buttons show only when this is off.
    public static bool AutoLogin = true;
    // Set from the server's A/B group settings.
    public static bool BlueprintRVEnabled = true;

    // Player: total exp needed for each level (Level counts from 0; the last entry is the top, display level 32).
    public static readonly long[] PlayerLevels = new long[] {
        100, 300, 600, 1000, 1600, 2400, 3500, 5000, 7000, 9500, 12500, 16000, 20000, 25000, 31000, 38000,
        46000, 55000, 65000, 76000, 88000, 101000, 115000, 130000, 146000, 163000, 181000, 200000, 220000, 241000, 263000, 286000 };
    public const long StartingMoney = 5000;
    public const long StartingPremiumMoney = 50;
    public const long StartingExp = 0;
    public const int StartingReputation = 0;
    public const int MinReputation = 0;
    public const int MaxReputation = 999999;     // above the top reputation level (50000)
    public const int AmbulanceUnlockLevel = 6;
    public const int HelicopterUnlockLevel = 9;  // below the top level 31 that the VIP beauty score divides by
    public const int Jokers_max_available = 3;

    // Exp rewards (factors of the price paid)
    public const float RoomExpReward = 0.1f;
    public const float RoomUpgradeExpReward = 0.1f;
    public const int RoomRankUpExpReward = 100;
    public const float RegularPropExpReward = 0.1f;
    public const float PremiumPropExpReward = 10f;

    // Instant finishing
    public const float InstantTimerCostFreeTime = 5f;
    public const float InstantTreatmentCostPerSecond = 0.02f;
    public const float WarehouseProductionCostPerSecond = 0.015f;
    public const int InstantStaffListRefreshCost = 5;

    // Warehouse and crafting slots (unlock costs: one per slot after the initial ones)
    public const int InitialWarehouseStorageSlots = 8;
    public const int MaxWarehouseStorageSlots = 20;
    public const int BaseStorageSlotPrice = 10;
    public const float StorageSlotPriceMod = 1.5f;
    public static readonly bool UnlimitedStorageSlotCapacity = false;
    public const int InitialWarehouseProductionSlots = 2;
    public const int MaxWarehouseProductionSlots = 5;
    public static readonly int[] WarehouseProductionSlotUnlockCosts = new int[] { 20, 50, 100 };
    public const int MaxCraftingProductionSlots = 4;   // the labs start with 1
    public static readonly int[] BoosterLabSlotUnlockCosts = new int[] { 30, 60, 120 };
    public static readonly int[] PharmaFactorySlotUnlockCosts = new int[] { 30, 60, 120 };

    // Grid and camera (a cell is one world unit)
    public const float PhysicalCellWidth = 1f;
    public const float PhysicalCellHeight = 1f;
    public static readonly Vector3 GridBottomLeft = Vector3.zero;
    public const float LobbyBlockElevation = 0f;  // the same as the blocks' elevation
    public static readonly bool ElevatorsDisabled = true;   // no cell has an elevator
    public static readonly Vector3 GridItemMeshOffset = new Vector3(0f, 0.01f, 0f);
    public static readonly bool ShouldLowerWalls = false;
    public static readonly Vector3 WallLowerOffset = new Vector3(0f, -0.05f, 0f);
    public const float MinZoomLevel = 5f;   // closest
    public const float MaxZoomLevel = 20f;  // farthest
    public const float InitialCameraZoom = 10f;

    // Loading
    public const int HospitalLoadingPhases = 5;
    public const float LoadingPhaseDelay = 0.1f;

    // People
    public const float PersonMovementSpeed = 1f;
    public const float TimeToCrossSingleCell = 1f;
    public const float MinPersonHappiness = 0f;
    public const float RoomInteractionAnimationsSpacing = 5f;
    public const float SittingDownIdleAnimationsSpacing = 6f;

    // Staff
    public const int HiringListDoctors = 3;
    public const int MaxNumberOfInactiveStaff = 5;
    public const int StaffEquipmentSlots = 3;
    public const int MinStaffAttribute = 1;
    public const int MaxStaffAttribute = 30;
    public const int BaseStaminaBonus = 5;
    public const float MaxStaffHappiness = 100f;
    public const float UnhappyStaffThreshold = 30f;
    public const float MaxUnhappyStaffAttributeLoss = 0.5f;
    public const int ForceWorkHappinessLossPerEnergy = 2;
    public const float StaffMemberWanderingInterval = 5f;
    public const float MinStaffWanderingRestTime = 30f;
    public const float MaxStaffWanderingRestTime = 120f;
    public const int BaseHandymanSupplies = 10;
    public const int HandymanWanderingRange = 8;
    public const float HandymanTimeSimulationWanderingMod = 4f;
    public static readonly bool HandymenGetTired = false;   // handymen run out of supplies instead

    // Patients
    public const float PatientGenerationSpeed = 20f;
    public const float HospitalAdmissionSpeed = 10f;
    public const float TimeSimulationGenerationSpeedMod = 1f;
    public const float TimeBetweenDialogPatients = 600f;
    public const int AdmissionBufferLimit = 5;
    public static readonly int[] MaxNumberOfPatientsPerLevel = new int[] { 3, 4, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13, 14 };
    public const int MaxNumberOfBlockedPatients = 3;
    public static readonly bool BlockedPatientsCountTowardsMax = false;
    public const float MinPatientHealth = 0f;
    public const float MaxPatientHealth = 100f;
    public const float MaxPatientHappiness = 100f;
    public const float HappinessLossBaseInterval = 120f;
    public const float HappinessLossAmount = 1f;
    public const float CuredIdleStepDuration = 1.5f;
    public const float CuredIdleStep2Duration = 2f;
    public const float PatientQueueWanderingInterval = 8f;
    public static readonly bool PatientDeath = true;
    public static readonly bool MultipleSameThoughtsAllowed = false;

    // Queues and needs
    public const int RoomQueueLimit = 10;
    public const int MaxQueuePositionForMedicalRooms = 8;   // -1 would turn the limit off but also leave no queue room
    public const int MaxQueuePositionForNeeds = 4;
    public const int PatientReceptionWaitDistance = 12;
    public const int MaxNeedPropSeekDistance = 20;
    public const int MaxNeedRoomSeekDistance = 30;
    public static readonly bool AllNeedsStartSated = false;
    public const float MetNeedHappinessBonus = 5f;
    public const float FailedNeedHappinessPenalty = -5f;   // added to happiness

    // Gifts for happily cured patients
    public const float RequiredPatientHappinessForGift = 50f;
    public const int HappilyCuredPatientsForGift = 10;
    public const int HappilyCuredPatientsForGiftByLevelIncrease = 1;
    public static readonly bool AutoClaimCuredPatientsGift = false;   // claimed from the reputation dialog

    // Rooms and props
    public const int MaxRoomCondition = 100;
    public const int ConditionCostPerPatient = 2;
    public const int RoomMoneyDisplayTreatmentsNum = 3;
    public const int MaxPropMoney = 500;
    public const int PropMoneyDisplayThreshold = 50;
    public const float PropRefundFactor = 0.5f;

    // Filth
    public const int MinCellFilth = 0;
    public const int MediumCellFilth = 30;
    public const int HighCellFilth = 60;
    public const int MaxCellFilth = 100;
    public const float PatientWalkFilthChance = 0.05f;
    public const int PatientWalkFilthAmount = 20;
    public const int PatientDeathFilthyCells = 3;
    public const float CellFilthProtectionTime = 30f;
    public static readonly bool ShouldRaiseCellFilth = true;
    public static readonly Vector3 CellFilthRaiseOffset = new Vector3(0f, 0.02f, 0f);

    // Cell modifiers from props in range (sums of the props' walk modifiers)
    public const int MinCellHappinessModifier = 0;
    public const int MaxCellHappinessModifier = 60;
    public const int MinCellHealthLossReductionModifier = 0;
    public const int MaxCellHealthLossReductionModifier = 60;
    public const int MinCellFilthModifier = 0;
    public const int MaxCellFilthModifier = 40;   // two bins

    // Beauty
    public static readonly bool RandomDecorHappinessEnabled = true;
    public const int MinCellDecorForRandomHappinessChance = 10;
    public const float DecorRandomHappinessChance = 0.05f;
    public const int MinDecorHappinessGain = 1;
    public const int MaxDecorHappinessGain = 5;
    public const float HappinessPenaltyFilthyFloor = -10f;   // added to happiness, halved
}
