/*
 * Stores per-hospital lifetime counters that AnalyticsManager updates and the autosave sends to
 * the server: hospital resets, how often each daily-login streak length was reached, and purchase
 * counts per validation result. The constructor, which Json.NET also uses, seeds an empty streak
 * map and three zeroed purchase counts, so fields missing from the JSON keep those defaults.
 * GetPurchaseValidationCounts returns the three purchase counts in a fixed order for the analytics
 * counters.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
/// <summary>
/// Used to store differnet lifetime related stats pertaining to a single hospital file
/// Analytics Manager creates this container and mostly wants it to be saved to the server
/// </summary>
public class HospitalAnalyticsContainer : DataContainer
{
    [JsonProperty("hospital_reset_count")]
    public int HospitalResetCount;

    /// <summary>
    /// Keyed by streak length, with the number of times that length was claimed as the value; in
    /// JSON the field is named daily_rewards.
    /// </summary>
    [JsonProperty("daily_rewards")]
    public Dictionary<int, int> DailyLoginStreaks;

    [JsonProperty("validation_results")]
    public Dictionary<IAPValidationResult, int> IAPValidationResults;    

    [JsonConstructor]
    public HospitalAnalyticsContainer()
    {
        DailyLoginStreaks = new Dictionary<int, int>();
        InitIapResultsDict();
        HospitalResetCount = 0;
    }

    /// <summary>
    /// Only used for debug. The container is otherwise only saved by the server.
    /// </summary>
    public static HospitalAnalyticsContainer LoadStatsFromString(string jsonString)
    {
        // Null or empty input and any parse exception all return null, so callers must handle a
        // missing container.
        if (jsonString == null || jsonString.Length == 0)
        {
            return null;
        }
        HospitalAnalyticsContainer container = null;

        try
        {
            container = JsonConvert.DeserializeObject<HospitalAnalyticsContainer>(jsonString);
        }
        catch (Exception)
        {
            return null;
        }

        return container;
    }

    private void InitIapResultsDict()
    {
        IAPValidationResults = new Dictionary<IAPValidationResult, int>
        {
            { IAPValidationResult.Validated, 0 },
            { IAPValidationResult.NotValidated, 0 },
            { IAPValidationResult.ServerError, 0 },
        };
    }    

    public void IncrementQuestCompleted()
    {

    }

    public void IncrementDailyLoginStreak(int streakLength)
    {
        // A length seen for the first time starts at 1, so each call adds exactly one claim.
        if (DailyLoginStreaks.ContainsKey(streakLength))
        {
            DailyLoginStreaks[streakLength]++;
        }
        else
        {
            DailyLoginStreaks[streakLength] = 1;
        }
    }

    public void IncrementPurchaseCount(IAPValidationResult validationResult)
    {
        if (IAPValidationResults.ContainsKey(validationResult))
        {
            IAPValidationResults[validationResult]++;
        }
        else
        {
            IAPValidationResults[validationResult] = 1;
        }
    }

    public int[] GetPurchaseValidationCounts()
    {
        // A null map, or one with fewer than three keys, is rebuilt with zeros and any partial
        // counts in it are dropped: a map holding only Validated at 2 yields 0, 0, 0. The array
        // order is Validated, NotValidated, ServerError.
        if (IAPValidationResults == null || IAPValidationResults.Keys.Count < 3)
            InitIapResultsDict();

        int[] retVal = new int[]
        {
            IAPValidationResults[IAPValidationResult.Validated],
            IAPValidationResults[IAPValidationResult.NotValidated],
            IAPValidationResults[IAPValidationResult.ServerError],
        };

        return retVal;
    }    
}
