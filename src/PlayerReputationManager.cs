/*
 * Maps a reputation total onto a fixed ladder of eleven named levels and reacts when the total
 * moves between them. On the first lookup, GetPlayerReputationLevel runs Init, which lists the
 * static levels, sorts them by required reputation and fills in their expectations. Each level
 * states what patients expect for each need, and None means the level keeps the previous level's
 * expectation. PlayerGainedReputation is the entry point after a change: it checks for a level up,
 * passes the gain to the time simulator and refreshes curable illnesses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerReputationManager {

    /** The list of reputation levels */
    private static List<PlayerReputationLevel> DefinedReputationLevels;

    /// <summary>
    /// The arguments are the name key, the required reputation, the queue, drinks, toilet, cafe and
    /// aesthetics expectations, and three further numbers that this class does not read. Only
    /// Level2, Level3, Level4 and Level7 name a new expectation; the other levels pass None and
    /// inherit through Init.
    /// </summary>
    static PlayerReputationLevel Level1 = new PlayerReputationLevel("REPUTATION_LEVEL_STRANGER_NAME", 0,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        0,
        -1,
        -1); // Level 1, default, unconditionally added
    static PlayerReputationLevel Level2 = new PlayerReputationLevel("REPUTATION_LEVEL_BARELYKNOWN_NAME", 5,
        QueueNeedQuality.BasicSeating,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        0,
        -1,
        -1);
    static PlayerReputationLevel Level3 = new PlayerReputationLevel("REPUTATION_LEVEL_SLIGHTLYRECOGNIZABLE_NAME", 20,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.Toilet,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        0,
        -1,
        -1);
    static PlayerReputationLevel Level4 = new PlayerReputationLevel("REPUTATION_LEVEL_RECOGNISABLE_NAME", 60,
        QueueNeedQuality.None,
        DrinksNeedQuality.Drinks,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        0,
        -1,
        -1);
    static PlayerReputationLevel Level5 = new PlayerReputationLevel("REPUTATION_LEVEL_KNOWNBYFEW_NAME", 150,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        0,
        -1,
        -1);
    static PlayerReputationLevel Level6 = new PlayerReputationLevel("REPUTATION_LEVEL_WELLKNOWN_NAME", 300,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        100,
        90,
        6);
    static PlayerReputationLevel Level7 = new PlayerReputationLevel("REPUTATION_LEVEL_LOCALCELEBRITY_NAME", 700,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.Cafe,
        AestheticsNeedQuality.None,
        150,
        100,
        12);
    static PlayerReputationLevel Level8 = new PlayerReputationLevel("REPUTATION_LEVEL_ESTEEMED_NAME", 1500,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        250,
        140,
        15);
    static PlayerReputationLevel Level9 = new PlayerReputationLevel("REPUTATION_LEVEL_FAMOUS_NAME", 5000,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        650,
        275,
        15);
    static PlayerReputationLevel Level10 = new PlayerReputationLevel("REPUTATION_LEVEL_WORLDFAMOUS_NAME", 15000,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        1250,
        500,
        12);
    static PlayerReputationLevel Level11 = new PlayerReputationLevel("REPUTATION_LEVEL_LEGENDARY_NAME", 50000,
        QueueNeedQuality.None,
        DrinksNeedQuality.None,
        ToiletNeedQuality.None,
        CafeNeedQuality.None,
        AestheticsNeedQuality.None,
        2200,
        500,
        25);

    /// <summary>
    /// Set only at the end of Init, and Init is reached only through GetPlayerReputationLevel.
    /// </summary>
    static bool initialized = false;

    private static void Init() {
        DefinedReputationLevels = new List<PlayerReputationLevel>();
        DefinedReputationLevels.Add(Level1);
        DefinedReputationLevels.Add(Level2);
        DefinedReputationLevels.Add(Level3);
        DefinedReputationLevels.Add(Level4);
        DefinedReputationLevels.Add(Level5);
        DefinedReputationLevels.Add(Level6);
        DefinedReputationLevels.Add(Level7);
        DefinedReputationLevels.Add(Level8);
        DefinedReputationLevels.Add(Level9);
        DefinedReputationLevels.Add(Level10);
        DefinedReputationLevels.Add(Level11);

        // Sorting by RequiredReputation makes list order the ladder order, which both the
        // carry-forward loop and the lookup scan rely on.
        DefinedReputationLevels.Sort((l1, l2) => {
            if (l1 == null) // nulls to come before any level
                return -1;

            if (l2 == null)
                return 1;

            return l1.RequiredReputation.CompareTo(l2.RequiredReputation);
        });

        // Walking upward, each None copies the previous level's value, which was already filled
        // in, so values cascade. Level2's BasicSeating reaches every higher level, and from Level7
        // on every level expects Cafe. The shared static level objects are changed in place.
        for (int i = 1; i < DefinedReputationLevels.Count; i++) {
            PlayerReputationLevel curLevel = DefinedReputationLevels[i];
            PlayerReputationLevel prevLevel = DefinedReputationLevels[i - 1];
            if (curLevel == null || prevLevel == null) {
                continue;
            }
            if (curLevel.ExpectedToilet == ToiletNeedQuality.None) {
                curLevel.ExpectedToilet = prevLevel.ExpectedToilet;
            }
            if (curLevel.ExpectedQueue == QueueNeedQuality.None) {
                curLevel.ExpectedQueue = prevLevel.ExpectedQueue;
            }
            if (curLevel.ExpectedDrinks == DrinksNeedQuality.None) {
                curLevel.ExpectedDrinks = prevLevel.ExpectedDrinks;
            }
            if (curLevel.ExpectedCafe == CafeNeedQuality.None) {
                curLevel.ExpectedCafe = prevLevel.ExpectedCafe;
            }
            if (curLevel.ExpectedAesthetics == AestheticsNeedQuality.None) {
                curLevel.ExpectedAesthetics = prevLevel.ExpectedAesthetics;
            }
        }

        initialized = true;
    }

    /// <summary>
    /// Returns the highest level whose RequiredReputation is at or below the reputation; the scan
    /// stops at the first level that is too high. Example: 100 passes Level4 (60) and stops at
    /// Level5 (150), so it returns Level4. A reputation below 0 keeps index 0 and returns Level1.
    /// </summary>
    public static PlayerReputationLevel GetPlayerReputationLevel(long reputation) {
        if (!initialized)
            Init();

        int index = 0;
        for (int i = 0; i < DefinedReputationLevels.Count; i++) {
            if (DefinedReputationLevels[i].RequiredReputation > reputation) {
                // The reputation is smaller than this required reputation. The player
                // hasn't reached this required level yet.
                break;
            } else {
                index = i;
            }
        }
        return DefinedReputationLevels[index];
    }

    public static PlayerReputationLevel GetPlayerNextReputationLevel(long reputation) {
        PlayerReputationLevel level = PlayerReputationManager.GetPlayerReputationLevel(reputation);
        int levelIndex = DefinedReputationLevels.IndexOf(level);
        // At 50000 and above there is no higher level, so the current level comes back.
        if (levelIndex == DefinedReputationLevels.Count - 1) {
            // If this is the last level just return the current level.
            return level;
        } else {
            return DefinedReputationLevels[levelIndex + 1];
        }
    }

    /*
     * Checks if the player can gain the required ammount of reputation. The "gain" parameter may be negative (a loss).
     */
    public static bool CanGainReputation(long currentRep, long gain) {

        // At zero or below, any gain above zero is allowed and anything else is refused.
        if (currentRep <= 0) {   // if we have no reputation only a positive gain is possible
            return gain > 0;
        }

        PlayerReputationLevel level = PlayerReputationManager.GetPlayerReputationLevel(currentRep);
        if (level == null)
            return false;

        int requiredMinRep = level.RequiredReputation;
        // Otherwise the change must keep the total at or above the current level's threshold, so a
        // loss never drops a level. Example: at 70 (Level4, which needs 60), a gain of -10 reaches
        // 60 and is allowed, while -15 reaches 55 and is refused.
        return currentRep + gain >= requiredMinRep;
    }

    public static void PlayerGainedReputation(long oldRep, long newRep) {
        // The level check compares both totals first; then the simulator receives the difference,
        // which is negative on a loss.
        CheckReputationLevelUp(oldRep, newRep);
        HospitalTimeSimulator.PlayerGainedReputation(newRep - oldRep);
        IllnessManager.UpdateHospitalCurableIllnesses();
    }

    public static void CheckReputationLevelUp(long oldRep, long newRep) {
        PlayerReputationLevel oldLevel = PlayerReputationManager.GetPlayerReputationLevel(oldRep);
        PlayerReputationLevel level = PlayerReputationManager.GetPlayerReputationLevel(newRep);
        if (oldLevel == null || level == null) {
            return;
        }
        // Both lookups return objects from the same list, so equal levels mean the totals fall in
        // the same level and nothing happens.
        if (level == oldLevel) {
            return;
        }

        // Level up! Show the new patient expectations
        Dictionary<PatientNeedType, int> newExpectations = GetNewPatientExpectations(oldLevel, level);

        // The level-up window is skipped in tests, during the guided tutorial and while visiting a
        // hospital, but the gift box and the beauty UI refresh still happen.
        if (!HossimSettings.IsTesting && !TutorialManager.Instance.IsGuidedTutorialActive && !GameStateManager.IsVisitingHospital) {
            UIController.Instance.ReputationLevelUpUIController.Refresh(level, newExpectations);
        }

        // Player is awarded a basic gift box
        GiftManager.Instance.AddGiftBox(GiftBoxType.Basic);
        UIController.Instance.MainUIController.RefreshHospitalBeautyUI();
    }

    /// <summary>
    /// Keeps only the need types whose expected quality differs between the two levels, with the
    /// new level's value. Because Init carries expectations forward, Level4 to Level5 gives an
    /// empty dictionary, while Level6 to Level7 gives only the cafe entry.
    /// </summary>
    public static Dictionary<PatientNeedType, int> GetNewPatientExpectations(PlayerReputationLevel oldLevel, PlayerReputationLevel newLevel) {

        if (oldLevel == null || newLevel == null) {
            return null;
        }

        var expectations = new Dictionary<PatientNeedType, int>();
        IEnumerable<PatientNeedType> needTypes = EnumUtil.GetValues<PatientNeedType>();
        foreach (PatientNeedType needType in needTypes) {
            int oldQuality = oldLevel.GetExpectedNeedQuality(needType);
            int newQuality = newLevel.GetExpectedNeedQuality(needType);
            if (oldQuality != newQuality) {
                expectations[needType] = newQuality;
            }
        }
        return expectations;
    }
}
