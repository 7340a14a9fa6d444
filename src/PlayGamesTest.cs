using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stands in for the game service while HossimSettings.IsTesting is set: keeps the achievements
/// reported, in order, so tests can see what was unlocked without a signed-in user.
/// </summary>
public static class PlayGamesTest
{
    public static readonly List<string> ReportedAchievements = new List<string>();

    public static void ReportProgress(string id)
    {
        ReportedAchievements.Add(id);
        Debug.Log("Test achievement reported: " + id);
    }
}
