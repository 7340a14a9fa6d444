using System.Collections.Generic;

/// <summary>
/// Localization keys the game builds lists of: loading screen texts and the text of each
/// tutorial frame.
/// </summary>
public static class LocalizationKeys
{
    /// <summary>
    /// One text per hospital loading phase, indexed by GameStateManager.CurrentLoadingPhase.
    /// </summary>
    public static readonly List<string> LoadingPhasesKeys = new List<string>
    {
        "LOADING_PHASE_PREPARING_TEXT",
        "LOADING_PHASE_BUILDING_TEXT",
        "LOADING_PHASE_INIT_TEXT",
        "LOADING_PHASE_SIMULATION_TEXT",
        "LOADING_PHASE_GIFTS_TEXT",
        "LOADING_PHASE_FINISHING_TEXT"
    };

    public static readonly List<string> LoadingTipsKeys = NumberedKeys("LOADING_TIP", 10);

    /// <summary>
    /// Frame text keys of each tutorial, by tutorial id (TutorialManager constants).
    /// </summary>
    public static readonly Dictionary<int, List<string>> TutorialKeys = new Dictionary<int, List<string>>
    {
        { TutorialManager.FirstTutorial, NumberedKeys("TUTORIAL_FIRST_FRAME", 17) },
        { TutorialManager.TrackPatientTutorial, NumberedKeys("TUTORIAL_TRACKPATIENT_FRAME", 13) },
        { TutorialManager.ClaimCurePatientRewardsTutorial, NumberedKeys("TUTORIAL_CLAIMCUREREWARDS_FRAME", 5) },
        { TutorialManager.PlaceHandymanTutorial, NumberedKeys("TUTORIAL_PLACEHANDYMAN_FRAME", 16) },
        { TutorialManager.GiveCuresTutorial, NumberedKeys("TUTORIAL_GIVECURES_FRAME", 14) },
        { TutorialManager.ManualCureTutorial, NumberedKeys("TUTORIAL_MANUALCURE_FRAME", 15) },
        { TutorialManager.ResearchTutorial, NumberedKeys("TUTORIAL_RESEARCH_FRAME", 29) },
        { TutorialManager.VipTutorial, NumberedKeys("TUTORIAL_VIP_FRAME", 2) },
        { TutorialManager.BeautyTutorial, NumberedKeys("TUTORIAL_BEAUTY_FRAME", 4) }
    };

    /// <summary>
    /// prefix + 0.._TEXT, e.g. "TUTORIAL_VIP_FRAME0_TEXT", "TUTORIAL_VIP_FRAME1_TEXT".
    /// </summary>
    private static List<string> NumberedKeys(string prefix, int count)
    {
        List<string> keys = new List<string>(count);
        for (int i = 0; i < count; i++)
        {
            keys.Add(prefix + i + "_TEXT");
        }
        return keys;
    }
}
