/*
 * Wraps Unity PlayerPrefs for the game's local data: saved hospital, player and lifetime-stats
 * strings, a checksum of the player string, and many small settings and one-time flags. Every
 * write goes through SetOrClearValue, where null deletes the key. Every read goes through
 * GetValueOrNull, where a missing key gives null. Flags follow the same rule: true is stored as
 * "1", false deletes the key, and any present value reads as true. Changes reach storage when
 * Commit is called or when Unity saves on its own.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class PlayerPrefsManager
{
    /// <summary>
    /// These strings are the storage keys. Changing a value leaves data saved under the old key
    /// unread.
    /// </summary>
    public static string SavedGameKey = "saved_hospital";
    public static string SavedPlayerKey = "saved_player";

    public static string SavedLifetimeStats = "saved_lifetime_stats";

    /// <summary>
    /// Holds the checksum of the saved player string, not of the hospital.
    /// </summary>
    public static string SavedGameChecksum = "saved_player_checksum";
	public static string SavedGameLogoutTimeKey = "logout_timestamp";

	public static string ShowGeneralTipsKey = "show_general_tips";
    public static string RepInfoDialogShownKey = "rep_info_dialog_shown";
    public static string GiftInfoDialogShownKey = "gift_info_dialog_shown";
    public static string AlertInfoDialogShownKey = "alert_info_dialog_shown";
    public static string DecorPropsInfoDialogShownKey = "decor_props_info_dialog_shown";
    public static string BinPropsInfoDialogShownKey = "bin_props_info_dialog_shown";
    public static string GlobalBoosterInfoDialogShownKey = "global_timed_booster_dialog_shown";
    public static string PaintShopDialogShownKey = "paint_shop_dialog_shown";
    public static string TimesGoogleLoginDialogShownKey = "times_google_login_dialog_shown";
    public static string PlayerHidRatingDialogKey = "player_hid_rating_dialog";
    public static string PlayerRatedGameKey = "player_rated_game";
    public static string RatingDialogNextShowTimeKey = "rating_dialog_next_show_timestamp";
    public static string MusicAudioKey = "music_audio";
    public static string BackgroundAudioKey = "backoground_audio";
    public static string SoundFxMutedKey = "sound_fx_muted";
    public static string LanguageKey = "language";
    public static string WasLoggedInToGoogle = "was_logged_in_to_google";
    public static string VipTutorialCompletedKey = "vip_tutorial_completed";
    public static string BeautyTutorialCompletedKey = "beauty_tutorial_completed";
    public static string LastGameStartVersionKey = "last_game_version";
    public static string LocalPlayOnlyKey = "local_play_game";


    public static string LCALoadingSuccessfulKey = "LCA_loading_successful";
    public static string LCAFirstLaunchCompleteKey = "LCA_first_launch_complete";


    //-------------
    // Game saved state
    //-------------
    public static bool DoesLocalSaveExist()
	{
		// Checks only the hospital key; a saved player alone doesn't count as a local save.
		return IsValueSet(SavedGameKey);
	}

	public static void SetSavedHospital(string value)
	{
        SetOrClearValue(SavedGameKey, value);
	}

	public static string GetSavedHospital()
	{
		return GetValueOrNull(SavedGameKey);
	}

	public static void SetSavedPlayer(string value, bool saveChecksum = true)
	{
        SetOrClearValue(SavedPlayerKey, value);

        // Clearing the player with null leaves the old checksum stored.
        if (value != null && saveChecksum)
        {
            SetSavedPlayerChecksum(value);
        }
	}

	public static string GetSavedPlayer()
	{
		return GetValueOrNull(SavedPlayerKey);
	}

	public static void SetSavedPlayerChecksum(string playerData)
	{
		string checksum = CalculatePlayerChecksum(playerData);
        SetOrClearValue(SavedGameChecksum, checksum);
    }
	
	public static string GetSavedPlayerChecksum()
	{
		return GetValueOrNull(SavedGameChecksum);
	}

	public static string CalculatePlayerChecksum(string playerData)
	{
		if(playerData == null)
        {
            return null;
        }

		MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(playerData));
        // The 16 MD5 bytes are decoded as UTF-8 text rather than hex. A stored checksum therefore
        // only matches one produced by this same method.
        string checksum = System.Text.Encoding.UTF8.GetString(hash);
        return checksum;
    }

    public static void SetSavedLifetimeStats(string value)
    {
        SetOrClearValue(SavedLifetimeStats, value);
    }

    public static string GetSavedLifetimeStats()
    {
        return GetValueOrNull(SavedLifetimeStats);
    }

	public static void SetLocalLogoutTimestamp(string value)
	{
		SetOrClearValue(SavedGameLogoutTimeKey, value);
	}

	public static string GetLocalLogoutTimestamp()
	{
		return GetValueOrNull(SavedGameLogoutTimeKey);
	}

	public static void SetLocalPlayFlag(bool value)
	{
		// Passing false deletes the key, so GetLocalPlayFlag then reads false.
		string flagStr = value ? "1" : null;
		SetOrClearValue(LocalPlayOnlyKey, flagStr);
	}

	public static bool GetLocalPlayFlag()
	{
		string flagStr = GetValueOrNull(LocalPlayOnlyKey);
		return flagStr != null;
	}

	//-----------
	// Other
	//------------

	public static void SetMusicMute(string value)
    {
        SetOrClearValue(MusicAudioKey, value);
    }

    public static bool GetIsMusicMuted()
    {
        // The sense is inverted: music counts as muted when nothing is stored, and any stored
        // value, whatever its text, means sound on.
        return GetValueOrNull(MusicAudioKey) == null;
    }

    public static void SetBackgroundNoiseMute(string value)
    {
        SetOrClearValue(BackgroundAudioKey, value);
    }

    public static bool GetIsBackgroundNoiseMuted()
    {
        // Same inverted rule as music: no stored value means muted.
        return GetValueOrNull(BackgroundAudioKey) == null;
    }

    public static void SetSoundFxMuted(bool value)
    {
        SetOrClearValue(SoundFxMutedKey, value ? "1" : null);
    }

    public static bool GetIsSoundFxMuted()
    {
        return GetValueOrNull(SoundFxMutedKey) != null;
    }

    public static void SetLanguage(string langCode)
    {
        SetOrClearValue(LanguageKey, langCode);
    }
    public static string GetLanguage()
    {
        return GetValueOrNull(LanguageKey);
    }

    public static void SetShowGeneralTips(bool value)
    {
        string flagStr = value ? "1" : null;
        SetOrClearValue(ShowGeneralTipsKey, flagStr);
    }

    public static bool GetShowGeneralTips()
    {
        return GetValueOrNull(ShowGeneralTipsKey) != null;
    }

    /// <summary>
    /// The key is one of the DialogShownKey names; the flag reads true once SetIsInfoDialogShown
    /// has stored "1".
    /// </summary>
    public static bool GetIsInfoDialogShown(string key)
    {
        return GetValueOrNull(key) != null;
    }

    public static bool GetHasPlayerRatedGame()
    {
        return GetValueOrNull(PlayerRatedGameKey) != null;
    }

	public static void SetHasPlayerRatedGame(bool hasRated)
	{
		string flagStr = null;

		if(hasRated)
		{
			flagStr = "1";
		}

		SetOrClearValue(PlayerRatedGameKey, flagStr);
	}

	public static long GetRatingDialogNextShowTime()
	{
		string valueStr = GetValueOrNull(RatingDialogNextShowTimeKey);
        
		if(valueStr == null)
		{
			return 0;
		}
		else
		{
            // ignore error and return 0 if value is invalid
			long time;
			// TryParse sets time to 0 when the text isn't a valid long.
			long.TryParse(valueStr, out time);
            return time;
        }
	}

	public static void SetRatingDialogNextShownTime(long time)
	{
		// Any value, including 0, is stored rather than cleared.
		string valueStr = time.ToString();
		SetOrClearValue(RatingDialogNextShowTimeKey, valueStr);
	}

	public static bool GetHasPlayerHidRatingDialog()
	{
		return GetValueOrNull(PlayerHidRatingDialogKey) != null;
	}

	public static void SetHasPlayerHidRatingDialog(bool hasHidDialog)
	{
		string flagStr = null;

		if(hasHidDialog)
		{
			flagStr = "1";
        }

		SetOrClearValue(PlayerHidRatingDialogKey, flagStr);
	}

    public static void SetIsInfoDialogShown(string key, bool dialogShown)
    {
        string shownKeyVal = dialogShown ? "1" : null;
        SetOrClearValue(key, shownKeyVal);
    }

    private static string GetValueOrNull(string key)
    {
        // HasKey is checked first because GetString returns an empty default for missing keys,
        // which would hide the absent state.
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        return null;
    }

    public static bool IsValueSet(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

    public static bool GetIsVipTutorialCompleted()
    {
        return GetValueOrNull(VipTutorialCompletedKey) != null;
    }

    public static void SetIsVipTutorialCompleted(bool completed)
    {
        string value = completed ? "1" : null;
        SetOrClearValue(VipTutorialCompletedKey, value);
    }

    public static bool GetIsBeautyTutorialCompleted()
    {
        return GetValueOrNull(BeautyTutorialCompletedKey) != null;
    }

    public static void SetIsBeautyTutorialCompleted(bool completed)
    {
        string value = completed ? "1" : null;
        SetOrClearValue(BeautyTutorialCompletedKey, value);
    }

    private static void SetOrClearValue(string key, string value)
    {
        if (value == null)
        {
            // Null is the only way to remove a single key; an empty string is stored as a value.
            PlayerPrefs.DeleteKey(key);
        }
        else
        {
            PlayerPrefs.SetString(key, value);
        }
    }

    public static void SetLCALoadingSuccessful(bool value)
    {
        string intValue = value ? "1" : null;
        SetOrClearValue(LCALoadingSuccessfulKey, intValue);
    }

    public static bool IsLCALoadingSuccessful()
    {
        return GetValueOrNull(LCALoadingSuccessfulKey) != null;
    }

    public static void SetLCAFirstLaunchComplete(bool value)
    {
        string intValue = value ? "1" : null;
        SetOrClearValue(LCAFirstLaunchCompleteKey, intValue);
    }

    public static bool IsLCAFirstLaunchComplete()
    {
        return GetValueOrNull(LCAFirstLaunchCompleteKey) != null;
    }

    public static void SetLastGameStartVersion()
    {
        // Stores the app's bundle code, which GetLastGameStartVersion reads back.
        int version = AppUtil.GetAppBundleCode();
        SetOrClearValue(LastGameStartVersionKey, version.ToString());
    }

    public static int GetLastGameStartVersion()
    {
        string versionStr = GetValueOrNull(LastGameStartVersionKey);

        // ignore any errors in saved string; will return of 0 if string is invalid
        int version = -1;
        // A never-set key gives null, which TryParse rejects like bad text, yielding 0.
        int.TryParse(versionStr, out version);
        return version;
    }

    public static void SetTimesGoogleLoginShown(int times)
    {
        SetOrClearValue(TimesGoogleLoginDialogShownKey, times.ToString());
    }

    public static int GetTimesGoogleLoginShown()
    {
        string timesStr = GetValueOrNull(TimesGoogleLoginDialogShownKey);

        // ignore any errors in saved string; will return of 0 if string is invalid
        int times = -1;
        // Parsed the same way as above: no stored count reads as 0.
        int.TryParse(timesStr, out times);
        return times;
    }

    public static void SetWasLoggedInToGoogle(bool wasLoggedIn)
    {
        string versionStr = wasLoggedIn ? "1" : null;
        SetOrClearValue(WasLoggedInToGoogle, versionStr);
    }

    public static bool GetWasLoggedInToGoogle()
    {
        return GetValueOrNull(WasLoggedInToGoogle) != null;
    }

    public static void ClearPlayerPrefs()
    {
        // Deletes every PlayerPrefs key of the app, not only those named here, including saves and
        // settings.
        PlayerPrefs.DeleteAll();
    }

    public static void Commit()
    {
        // Writes pending changes to storage now, instead of waiting for Unity's save on exit.
        PlayerPrefs.Save();
    }
}
