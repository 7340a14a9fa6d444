/*
 * Keeps achievement progress in memory and mirrors unlocks to the platform achievement service
 * through Unity's Social API. Init builds one AchievementState per defined type. AddProgress feeds
 * those states, and CheckUnlock compares them with each level's target, records the unlock and
 * reports it. The sync methods re-report local unlocks after sign-in. Progress updates and unlock
 * checks are skipped while GameStateManager.IsVisitingHospital is true.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using System;
using System.Collections.Generic;


// default GameCenter/GooglePlay Plugin system from Unity: Social / Local User / Achievements
// https://docs.unity3d.com/ScriptReference/Social-localUser.html

public class AchievementsManager
{
    private static AchievementsManager instance = null;
    public static AchievementsManager Instance
    {
        get
        {
            if ( instance == null )
            {
                instance = new AchievementsManager();
            }
            return instance;
        }
        private set
        {
            instance = value;
        }
    }

    //////
    // the "custom local" achievement states
    public Dictionary<AchievementType, AchievementState> AchievementsStates;

    /// <summary>
    /// Replaces any existing dictionary, which discards in-memory progress. Types without a
    /// definition get no state and are ignored by the lookups.
    /// </summary>
    public void Init()
    {
        AchievementsStates = new Dictionary<AchievementType, AchievementState>();

        foreach ( KeyValuePair<AchievementType, AchievementDefinition> entry in AchievementDefinition.AchievementsDefinitions )
        {
            AchievementsStates[entry.Key] = AchievementState.CreateAchievementState(entry.Key);
        }
    }

    /// <summary>
    /// Passes AddProgress its default amount of 0 for BuildGPs and BuildLabs. It does not call
    /// CheckUnlock, so unlocking needs a separate call.
    /// </summary>
    public void CheckRoomAchievements()
    {
        if(GameStateManager.IsVisitingHospital) return;

        List<AchievementType> listOfAchievements = new List<AchievementType>()
        {
            AchievementType.BuildGPs,
            AchievementType.BuildLabs,
        };

        for ( int k = 0; k < listOfAchievements.Count; k++ )
        {
            AddProgress(listOfAchievements[k]);
        }
    }

    /// <summary>
    /// Only changes the stored amount; nothing unlocks until CheckUnlock runs for the type.
    /// </summary>
    public void AddProgress(AchievementType achievementType, int progressAmount = 0)
    {
        if(GameStateManager.IsVisitingHospital) return;

        if ( !AchievementsStates.ContainsKey(achievementType) ) return;
        AchievementsStates[ achievementType ].AddAmount( progressAmount );
    }

    public int GetProgress(AchievementType achievementType)
    {
        if ( !AchievementsStates.ContainsKey(achievementType) ) return 0;

        return AchievementsStates[ achievementType ].GetCurrentAmount();
    }

    /// <summary>
    /// Returns the target of the level after the last unlocked one. Example: with three levels,
    /// LastUnlockIndex 0 gives index 1, and LastUnlockIndex 2 gives 3, clamped to 2, so once every
    /// level is unlocked the last target keeps being returned.
    /// </summary>
    public int GetCurrentTarget(AchievementType achievementType)
    {
        if ( !AchievementsStates.ContainsKey(achievementType) ) return 0;

        AchievementDefinition achievementDefinition = AchievementDefinition.GetDefinition( achievementType );
        if ( achievementDefinition == null ) return 0;

        AchievementState achievementState = AchievementsStates[ achievementType ];
        int nextIndex = achievementState.LastUnlockIndex + 1;
        nextIndex = Mathf.Clamp(nextIndex, 0, achievementDefinition.AchievementLevels.Length - 1);

        AchievementLevel achievementLevel = achievementDefinition.AchievementLevels[ nextIndex ];
        return achievementLevel.TargetAmount;
    }

    /// <summary>
    /// Checks every level, so one call can unlock several levels whose targets the amount has
    /// passed.
    /// </summary>
    public void CheckUnlock(AchievementType achievementType)
    {
        if(GameStateManager.IsVisitingHospital) return;

        AchievementDefinition definition = AchievementDefinition.GetDefinition( achievementType );
        if ( definition == null ) return;

        for ( int i = 0; i < definition.AchievementLevels.Length; i++ )
        {
            CheckUnlockCondition( definition.AchievementLevels[i] );
        }
    }

    /// <summary>
    /// Type and index come from the level's Id rather than from the caller, and index -1 means the
    /// Id did not resolve. A level unlocks only when the amount reaches its target and its index is
    /// above LastUnlockIndex.
    /// </summary>
    private void CheckUnlockCondition(AchievementLevel achievement)
    {
        Tuple<AchievementType, int> typeAndIndex = AchievementDefinition.GetAchievementTypeAndIndex( achievement.Id );
        if ( typeAndIndex.Item2 == -1 ) return;

        if ( AchievementsStates[ typeAndIndex.Item1 ].GetCurrentAmount() >= achievement.TargetAmount )
        {
            // check for first not unlocked achievement (to avoid oldest achievements being checked)
            if ( typeAndIndex.Item2 <= AchievementsStates[ typeAndIndex.Item1 ].LastUnlockIndex ) return;

            // unlock achievement
            AchievementsStates[ typeAndIndex.Item1 ].Unlock(typeAndIndex.Item2);
            UnlockGooglePlayAchievement( achievement.Id );
        }
    }

    /// <summary>
    /// In testing mode the id also goes to PlayGamesTest even when no user is signed in. The
    /// platform report itself needs an authenticated local user.
    /// </summary>
    private void UnlockGooglePlayAchievement(string id)
    {
        if ( HossimSettings.IsTesting )
        {
            PlayGamesTest.ReportProgress( id );
        }

        if ( !Social.localUser.authenticated ) return;

        // Progress 100 marks the achievement complete. The asynchronous result is only logged, so
        // a failed report is not retried here.
        Social.ReportProgress( id, 100, ( bool success ) =>
        {
            if ( !success )
            {
                Debug.LogError("Could not unlock achievement " + id );
            }
            else
            {
                Debug.Log("Unlocked achievement " + id );
            }
        });
    }

    /// <summary>
    /// Index -1 counts as locked. A null dictionary is built through Init first, but one emptied by
    /// Clear is not rebuilt.
    /// </summary>
    private bool IsAchievementUnlocked(Tuple<AchievementType, int> typeAndIndex)
    {
        if ( typeAndIndex.Item2 == -1 ) return false;

        if ( AchievementsStates == null )
        {
            Init();
        }

        return AchievementsStates[ typeAndIndex.Item1 ].AchievementsUnlocked[ typeAndIndex.Item2 ];
    }

    // called when trying to sign in
    public void SyncAchievements()
    {
        AchievementsManager.Instance.SyncPlayGamesAchievements();
    }

    public void SyncPlayGamesAchievements()
    {
        if ( !Social.localUser.authenticated ) return;

        CrashManager.LogCrashlytics("Syncing play games achievements");

        // Loading is asynchronous, and the loaded array reaches SyncLoadedAchievements only from
        // this callback.
        Social.LoadAchievements(( IAchievement[] achievementsData ) =>
        {
            SyncLoadedAchievements(achievementsData);
        });
    }

    // reports every locally unlocked achievement to the platform
    public void SyncGameCenterAchievements()
    {
        // Reports without loading platform state first, so achievements already completed on the
        // platform are sent again.
        foreach ( KeyValuePair<AchievementType, AchievementDefinition> achievementEntry in AchievementDefinition.AchievementsDefinitions )
        {
            foreach ( AchievementLevel achievementLevel in achievementEntry.Value.AchievementLevels )
            {
                if ( IsAchievementUnlocked( AchievementDefinition.GetAchievementTypeAndIndex( achievementLevel.Id ) ) )
                {
                    UnlockGooglePlayAchievement( achievementLevel.Id );
                }
            }
        }
    }

    // called when googleAchievements are loaded
    public void SyncLoadedAchievements(IAchievement[] googleAchievements)
    {
        // Only entries in the loaded array that are incomplete on the platform and unlocked
        // locally get reported. A local unlock absent from the array is not sent from here.
        foreach ( IAchievement achievement in googleAchievements )
        {
            if ( !achievement.completed && IsAchievementUnlocked( AchievementDefinition.GetAchievementTypeAndIndex( achievement.id ) ) )
            {
                UnlockGooglePlayAchievement( achievement.id );
            }
        }
    }

    /// <summary>
    /// Leaves the dictionary empty but non-null, so AddProgress, GetProgress and GetCurrentTarget
    /// return early for every type until Init runs again.
    /// </summary>
    public void Clear()
    {
        AchievementsStates.Clear();
    }
}
