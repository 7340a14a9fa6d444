// What a rewarded video is watched for; the server's per-type limits are keyed by these names.
public enum RewardVideoType
{
    BlueprintReward,
    DiamondReward,
    MedicalProductionTime,
    RoomConstructionTime,
    RoomUpgrade,
    StaffStatsBoost,
    Cheater,
    None
}
