using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for the achievements: the amounts the achievements
/// added up themselves and the last level unlocked of each.
/// </summary>
public class AchievementsContainer
{
    [JsonProperty("amounts")]
    public Dictionary<AchievementType, int> Amounts;

    /// <summary>
    /// The index of the last unlocked level of each achievement (-1: none).
    /// </summary>
    [JsonProperty("last_unlock_indexes")]
    public Dictionary<AchievementType, int> LastUnlockIndexes;

    [JsonConstructor]
    public AchievementsContainer()
    { }

    public AchievementsContainer(AchievementsManager manager)
    {
        if (manager == null)
            return;

        Amounts = new Dictionary<AchievementType, int>();
        LastUnlockIndexes = new Dictionary<AchievementType, int>();
        foreach (KeyValuePair<AchievementType, AchievementState> entry in manager.AchievementsStates)
        {
            Amounts[entry.Key] = entry.Value.Amount;
            LastUnlockIndexes[entry.Key] = entry.Value.LastUnlockIndex;
        }
    }

    /// <summary>
    /// Sets the achievement states according to the container's data.
    /// </summary>
    public void InitAchievementsManager(AchievementsManager manager)
    {
        if (manager == null || Amounts == null || LastUnlockIndexes == null)
            return;

        foreach (KeyValuePair<AchievementType, AchievementState> entry in manager.AchievementsStates)
        {
            int value;
            if (Amounts.TryGetValue(entry.Key, out value))
                entry.Value.Amount = value;
            if (LastUnlockIndexes.TryGetValue(entry.Key, out value))
            {
                for (int i = 0; i <= value && i < entry.Value.AchievementsUnlocked.Length; i++)
                    entry.Value.Unlock(i);
            }
        }
    }
}
