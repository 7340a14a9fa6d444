using System;
using UnityEngine;

/// <summary>
/// Sign-in to the platform's game service (Google Play Games on Android, Game Center on iOS)
/// through the Social API: the signed-in user's id links the hospital on the server, and
/// achievements are shown there. Remembers a successful sign-in so the next start signs in again.
/// </summary>
public static class PlayGamesManager
{
    /// <summary>
    /// Id used in the editor in place of a signed-in user's.
    /// </summary>
    public static string TestId;

    public static bool IsPlayGamesEnabled()
    {
        return Application.isEditor || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool IsSignedIn()
    {
        return Social.localUser.authenticated;
    }

    public static string GetGoogleID()
    {
        if (TestId != null)
        {
            return TestId;
        }
        return IsSignedIn() ? Social.localUser.id : null;
    }

    /// <summary>
    /// Signs in; onFinished runs after either outcome, after onSuccess or onFailure.
    /// </summary>
    public static void SignIn(Action onFinished, Action onSuccess = null, Action onFailure = null)
    {
        Social.localUser.Authenticate((bool success) => {
            CrashManager.LogCrashlytics("Google sign-in " + (success ? "succeeded" : "failed"));
            if (success)
            {
                PlayerPrefsManager.SetWasLoggedInToGoogle(true);
                if (onSuccess != null) onSuccess();
            }
            else if (onFailure != null)
            {
                onFailure();
            }
            if (onFinished != null) onFinished();
        });
    }

    public static void SignOut()
    {
        Social.SignOut();
        TestId = null;
        PlayerPrefsManager.SetWasLoggedInToGoogle(false);
    }

    public static void ShowAchievementsUI()
    {
        if (IsSignedIn())
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            SignIn(null, Social.ShowAchievementsUI);
        }
    }
}
