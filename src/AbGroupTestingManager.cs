/*
 * Applies A/B group settings from the server: InitAbTesting loads the reward video settings into
 * RewardVideoDefinition and HossimSettings, keeps the group id for PlayerGroup and reports it to
 * analytics. GameLoadingFinished requests the group info from the server only for online play
 * outside a hospital visit.
 */
using Facebook.Unity;
using Newtonsoft.Json;
using System.Collections.Generic;

public class AbGroupTestingManager
{
    private static string playerGroup = string.Empty;

    public static string PlayerGroup => playerGroup;

    public static void InitAbTesting(GroupSettingsResponseData data)
    {
        // Null data leaves the previous group id and reward video settings untouched.
        if (data == null)
        {
            return;
        }
        
        RewardVideoDefinition.Init(data.RewardVideoSettings);
        HossimSettings.BlueprintRVEnabled = data.RewardVideoSettings.BlueprintsRVEnabled;
        playerGroup = data.GroupId;
        AnalyticsManager.SendUnityAnalytics("PlayerGroup", new Dictionary<string, object>
        {
            {"group", data.GroupId}
        });
    }

    public static void GameLoadingFinished()
    {
        var isLocal = GameStateManager.LocalPlay;
        if (isLocal || GameStateManager.IsVisitingHospital)
        {
            return;
        }
        ServerCommunicator.Instance.RequestAbGroupTestInfo();
    }
}
