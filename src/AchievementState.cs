using UnityEngine;

/// <summary>
/// The local state of one achievement: the progress made and which of its levels are unlocked.
/// Counts the game keeps anyway (patients cured, rooms built, benches placed) are read from the game;
/// the other achievements add up what is reported to them, each report counting at least one.
/// </summary>
public class AchievementState
{
    public AchievementType Type;
    public int Amount;
    public int LastUnlockIndex = -1;
    public bool[] AchievementsUnlocked;

    public static AchievementState CreateAchievementState(AchievementType type)
    {
        AchievementState state = new AchievementState();
        state.Type = type;
        state.AchievementsUnlocked = new bool[AchievementDefinition.GetDefinition(type).AchievementLevels.Length];
        return state;
    }

    public void AddAmount(int amount)
    {
        if (!IsCountedByGame())
        {
            Amount += Mathf.Max(1, amount);
        }

        AchievementsManager.Instance.CheckUnlock(Type);
    }

    public int GetCurrentAmount()
    {
        switch (Type)
        {
            case AchievementType.CurePatients:
                return PlayerStatsManager.GetCurrentPlayerStats().TotalPatientsCured;
            case AchievementType.CureSpecialRequestPatients:
                return PlayerStatsManager.GetCurrentPlayerStats().SpecialPatientsCured;
            case AchievementType.CureVipPatients:
                return PlayerStatsManager.GetCurrentPlayerStats().VipPatientsCured;
            case AchievementType.BuildGPs:
                return RoomManager.GetPlacedRoomsCount(RoomType.GP, false);
            case AchievementType.BuildLabs:
                return RoomManager.GetPlacedRoomsCount(RoomType.Lab, false);
            case AchievementType.PlaceBenches:
                return PropManager.GetPlacedPropsCount(PropType.WaitingBench);
            default:
                return Amount;
        }
    }

    public void Unlock(int index)
    {
        AchievementsUnlocked[index] = true;
        LastUnlockIndex = Mathf.Max(LastUnlockIndex, index);
    }

    private bool IsCountedByGame()
    {
        switch (Type)
        {
            case AchievementType.CurePatients:
            case AchievementType.CureSpecialRequestPatients:
            case AchievementType.CureVipPatients:
            case AchievementType.BuildGPs:
            case AchievementType.BuildLabs:
            case AchievementType.PlaceBenches:
                return true;
            default:
                return false;
        }
    }
}
