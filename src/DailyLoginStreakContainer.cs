/*
 * Carries the daily login streak between DailyLoginManager and its JSON form: one constructor
 * copies from the manager, and InitDailyLoginStreakData writes the values back to it.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Network container for daily login streaks.
/// </summary>
public class DailyLoginStreakContainer
{
    /// <summary>
    /// The JSON key must stay exactly as written, because renaming it changes the serialized field
    /// name, and existing data under the old key would then deserialize as 0.
    /// </summary>
    [JsonProperty("daily_streak_lenght")]
    public int DailyStreakLength;

    [JsonProperty("last_streak_day_of_year")]
    public int LastStreakDayOfYear;

    /// <summary>
    /// Integer entries for the streak jokers that were used.
    /// </summary>
    [JsonProperty("streak_jokers_used")]
    public List<int> JokersUsed;

    public DailyLoginStreakContainer()
    {

    }

    /// <summary>
    /// Converts a DailyLoginManager to a network container.
    /// </summary>
    public DailyLoginStreakContainer(DailyLoginManager dailyManager)
    {
        // With a null manager every field keeps its default, and JokersUsed stays null.
        if (dailyManager == null)
        {
            return;
        }

        this.DailyStreakLength = dailyManager.DailyStreakLength;
        this.LastStreakDayOfYear = dailyManager.LastStreakDayOfYear;
        this.JokersUsed = dailyManager.JokersUsed;

        // The list is rebuilt element by element, so the container never holds the manager's own
        // list instance; a null source list leaves an empty list.
        this.JokersUsed = new List<int>();
        if (dailyManager.JokersUsed != null)
        {
            for (int i = 0; i < dailyManager.JokersUsed.Count; i++)
            {
                JokersUsed.Add(dailyManager.JokersUsed[i]);
            }
        }
    }

    /// <summary>
    /// Inits a DailyLoginManager from saved container.
    /// </summary>
    public void InitDailyLoginStreakData(DailyLoginManager dailyManager)
    {
        if (dailyManager == null)
        {
            return;
        }

        dailyManager.DailyStreakLength = this.DailyStreakLength;
        dailyManager.LastStreakDayOfYear = this.LastStreakDayOfYear;

        // The jokers are restored only when both lists are non-null; otherwise the manager's
        // current list is left as it is.
        if (JokersUsed != null && dailyManager.JokersUsed != null)
        {
            // A fresh list replaces the manager's list, so its old entries are dropped before the
            // saved ones are added.
            dailyManager.JokersUsed = new List<int>();
            for (int i = 0; i < JokersUsed.Count; i++)
            {
                dailyManager.JokersUsed.Add(JokersUsed[i]);
            }
        }
    }
}
