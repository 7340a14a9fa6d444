/*
 * Drives the login scene through static state. InitLoginState resets flags, starts the timeout
 * timer and initialises services, and UpdateStep is polled to detect connection timeouts. Each
 * timeout moves to the next server communication method, and once they are exhausted the game
 * switches to local play. LoadHospitalFromLoginResponse chooses between the locally stored save
 * and the server's save. It hands the chosen data to the player, hospital, clock and
 * offline-simulation systems; a local save must pass a checksum check before it can win.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Fabric.Crashlytics;
using UnityEngine;

public class LoginController
{
    /// <summary>
    /// Real time since startup at which the current timeout window began. It is reset after each
    /// timeout and in InitLoginSceneFlags.
    /// </summary>
    public static float TimeoutTimer { get; private set; }
    public static bool ServerSocketOpenedAtLeastOnce = false;
    public static bool HospitalRetrieved = false;
    public static bool IsGameLoadInProgress = false;
    /// <summary>
    /// Seconds allowed per connection attempt: 12 after InitLoginSceneFlags, raised to 24 from the
    /// third timeout on.
    /// </summary>
    private static float connectionTimeoutInterval;
    public static bool ShouldHandleLoginTimeout = true;
    public static bool FinishedInitLoginState = false;
    public static int ConnectionTimeoutCount = 0;

    public static bool ShouldTryToGoToServer()
    {
        return true;
    }

    public static void UpdateStep()
    {
        // Only checked while timeouts are handled and the login UI reports a connection attempt.
        // realtimeSinceStartup is not affected by Time.timeScale, so a slowed game clock does not
        // stretch the window.
        if (ShouldHandleLoginTimeout && LoginUIController.Instance.AttemptingToConnect)
        {
            float timeSpent = Time.realtimeSinceStartup - TimeoutTimer;
            if (timeSpent > connectionTimeoutInterval)
            {
                ConnectionTimeout((int)timeSpent);
            }
        }
    }

    private static void ConnectionTimeout(int timeSpent)
    {
        CrashManager.LogException("Network", "Login scene timeout #" + (ConnectionTimeoutCount + 1));

        // Once no communication methods remain, the local play flag is saved and committed, the
        // connection is closed and local play starts. ShouldHandleLoginTimeout is cleared so
        // UpdateStep stops firing timeouts.
        if (ServerCommunicator.Instance.AreCommMethodsExhausted())
        {
            PlayerPrefsManager.SetLocalPlayFlag(true);
            PlayerPrefsManager.Commit();
            CrashManager.LogCrashlytics("Connection timeout, and all server comm methods have been exhausted - switching to local play!");
            CrashManager.SetCrashlyticsKey("server_comm_method", "Local");
            ServerCommunicator.Instance.CloseConnection();
            LoginUIController.Instance.PlayLocally();
            ShouldHandleLoginTimeout = false;
            return;
        }

        CrashManager.LogCrashlytics($"Connection timeout #{ConnectionTimeoutCount + 1}");
        // ConnectionTimeoutCount still holds the number of earlier timeouts here. Timeouts #1 and
        // #2 only move to the next communication method, while #3 and later also raise the window
        // to 24 seconds and show the failed-to-connect UI.
        if (ConnectionTimeoutCount >= 2)
        {
            connectionTimeoutInterval = 24f;
            LoginUIController.Instance.FailedToConnect();
        }

        ServerCommunicator.Instance.NextCommMethod();
        ConnectionTimeoutCount++;
        // Restarting the timer gives the next communication method a full fresh window.
        InitTimeoutTimer();

        SetCrashlyticsConnectionKeys(timeSpent);
    }

    public static void SetCrashlyticsConnectionKeys(float timeSpent)
    {
        CrashManager.SetCrashlyticsKey("server_socket_open", ServerSocketOpenedAtLeastOnce.ToString());
        CrashManager.SetCrashlyticsKey("hospital_retrieved", HospitalRetrieved.ToString());
        CrashManager.SetCrashlyticsKey("game_scene_loading", IsGameLoadInProgress.ToString());
        CrashManager.SetCrashlyticsKey("login_scene_time_spent", timeSpent.ToString());
        CrashManager.SetCrashlyticsKey("server_comm_method", ServerCommunicator.Instance.GetCurrentCommString());
    }

    public static void InitLoginState()
    {
        CrashManager.LogCrashlytics("Initializing login state flags");
        InitLoginSceneFlags();

        CrashManager.LogCrashlytics("Initializing login state. Time since start: " + TimeoutTimer);
        // InitLoginSceneFlags runs first, so the timer and flags are fresh before any service
        // starts.
        ServerCommunicator.Instance.SetDefaultCommMethod();

        GameStateManager.ResetGameFlags();

        CrashManager.LogCrashlytics("Initializing Facebook....");
        FacebookManager.InitFacebook();

        CrashManager.LogCrashlytics("Initializing third party apps");
        InitThirdParty();

        CrashManager.SetDefaultDeviceId(ServerSettings.GetDeviceId());

        // Stops the game running in the background; outside the editor, the frame rate is capped
        // at 30.
        Application.runInBackground = false;
        if (!Application.isEditor)
        {
            Application.targetFrameRate = 30;
        }

        CrashManager.LogCrashlytics("Loading saved language");
        LocalizationManager.LoadSavedLanguage();
        AnalyticsManager.InitLoginState();
        AnalyticsManager.SendAppsFlyerAnalytics("af_open", null);
        InitGoogleLogin();
        CrashManager.LogCrashlytics("Login state initialized");
    }

    private static void InitGoogleLogin()
    {
        CrashManager.LogCrashlytics("Initializing google login....");
        string showMessage = $"GOOGLE login init: Is signed in: {PlayGamesManager.IsSignedIn()}. Login enabled: {PlayGamesManager.IsPlayGamesEnabled()}";
        CrashManager.LogCrashlytics(showMessage);

        // Google sign-in is skipped in the editor, when the player is already signed in, or when
        // Play Games is disabled. Each of these cases marks login init finished straight away.
        if (Application.isEditor || PlayGamesManager.IsSignedIn() || !PlayGamesManager.IsPlayGamesEnabled())
        {
            CrashManager.LogCrashlytics("Skipping google login!");
            FinishedInitLoginState = true;
            return;
        }

        int timesShown = PlayerPrefsManager.GetTimesGoogleLoginShown();
        bool wasLoggedInToGoogle = PlayerPrefsManager.GetWasLoggedInToGoogle();

        // The count is how many earlier sign-in attempts ended without a signed-in player. Not
        // previously signed in, count 0: automatic attempt. Count 1: confirmation dialog. Count 2
        // or more: no attempt, and init finishes. Previously signed in: automatic attempt at any
        // count.
        bool showConfirm = timesShown == 1 && !wasLoggedInToGoogle;
        bool tryLoginAuto = timesShown < 2 || wasLoggedInToGoogle;

        if (showConfirm)
        {
            CrashManager.LogCrashlytics("Showing login to google dialog");
            Action confirmCallback = () =>
            {
                CrashManager.LogCrashlytics("Confirmed google login!");
                GenericAdvisorDialog.Instance.ToggleVisibility(false);
                TryLoginToGoogle();
            };

            Action cancelCallback = () =>
            {
                CrashManager.LogCrashlytics("Hiding google login!");
                // Cancelling only marks init finished; the stored count is not raised.
                FinishedInitLoginState = true;
            };
            GenericAdvisorDialog.Instance.ShowDialog(LocalizationManager.GetText("INFOMESSAGES_INFO_LINKING_GOOGLE_TEXT"),
                LocalizationManager.GetText("CONFIRMATION_OK"), confirmCallback,
                GenericAdvisorDialogType.ConfirmCancel, cancelCallback, true);
        }
        else if (tryLoginAuto)
        {
            CrashManager.LogCrashlytics("Attempting auto login to google");
            TryLoginToGoogle();
        }
        else
        {
            FinishedInitLoginState = true;
        }
    }

    static void TryLoginToGoogle()
    {
        // FinishedInitLoginState is set whenever the sign-in callback runs, success or not. A
        // failed sign-in raises the stored count, which moves later launches from automatic
        // attempts to the dialog and then to no attempt.
        PlayGamesManager.SignIn(() =>
        {
            CrashManager.LogCrashlytics("Google login done!");
            FinishedInitLoginState = true;

            // user didn't sign in
            if (!PlayGamesManager.IsSignedIn())
            {
                int timesShown = PlayerPrefsManager.GetTimesGoogleLoginShown();
                PlayerPrefsManager.SetTimesGoogleLoginShown(timesShown + 1);
            }
        }, null, null);
    }

    private static void InitLoginSceneFlags()
    {
        IsGameLoadInProgress = false;
        ServerSocketOpenedAtLeastOnce = false;
        HospitalRetrieved = false;
        connectionTimeoutInterval = 12f;
        ShouldHandleLoginTimeout = true;
        ConnectionTimeoutCount = 0;
        InitTimeoutTimer();
    }

    public static void InitTimeoutTimer()
    {
        TimeoutTimer = Time.realtimeSinceStartup;
    }

    public static void LoadHospitalFromLoginResponse(LoginResponseData serverData, bool loadPlayer)
    {
        CrashManager.LogCrashlytics("Login response data arrived, loading data from response...");
        HospitalRetrieved = true;

        HospitalContainer hospitalSave = null;
        HospitalAnalyticsContainer analyticsContainer = null;
        PlayerContainer playerSave = null;
        long currentTime = 0;
        float timeSpent = 0f;

        // Decided before anything is loaded, so player, hospital and lifetime stats all come from
        // the same source.
        bool useLocalSave = ShouldUseLocalSave(serverData);

        if (useLocalSave)
        {
            CrashManager.LogCrashlytics("Using local save!");
            hospitalSave = GetLocalSavedHospital();
            playerSave = GetLocalSavedPlayer();
            analyticsContainer = GetLocalSavedLifetimeStats();

            if (serverData != null)
            {
                // With a server response, the time away is measured against the server's current
                // UTC; without one, 0 is passed as the current time.
                timeSpent = GetLocalTimeSpentAway(serverData.CurrentUtc);
                currentTime = serverData.CurrentUtc;
            }
            else
            {
                timeSpent = GetLocalTimeSpentAway(0);
                currentTime = 0;
            }
        }
        else if (serverData != null) // using server save
        {
            CrashManager.LogCrashlytics("Using server save!");
            hospitalSave = serverData.HospitalContainer;
            playerSave = serverData.PlayerContainer;
            analyticsContainer = serverData.LifetimeStats;
            timeSpent = serverData.TimeSpentAway;
            currentTime = serverData.CurrentUtc;
        }

        // Support gifts, league data and city event data are applied from the response whichever
        // save wins.
        if (serverData != null)
        {
            if (serverData.SupportGifts != null) SupportGiftsManager.AddSupportGifts(serverData.SupportGifts);
            if (serverData.LeaguesData != null) LeagueManager.Instance.InitFromServerData(serverData.LeaguesData);
            if (serverData.CurrentEventData != null) CityEventManager.InitFromServer(serverData.CurrentEventData);
        }

        if (loadPlayer)
        {
            InitSavedPlayer(playerSave);
            AnalyticsManager.InitLifetimeStats(analyticsContainer);

            // Soomla starts only when a player was loaded and either the server enables it or the
            // game is in local play.
            if (playerSave != null && ((serverData != null && serverData.SoomlaEnabled) || GameStateManager.LocalPlay))
            {
                InitSoomla(playerSave.PlayerId, playerSave.IsPayer);
            }
            else
            {
                Crashlytics.Log("Skipping Soomla initialization");
            }
        }

        InitSavedHospital(hospitalSave);
        TimeManager.Init(currentTime);

        if (SceneController.IsCurrentSceneGame() == false)
        {
            CrashManager.LogCrashlytics("Initializing hospital load LC analytics...");
            AnalyticsManager.InitStartTime();
            AnalyticsManager.HospitalLoadingStarted("StartGame");
        }

        // The time away from whichever save was chosen is handed over for offline simulation,
        // after the hospital and clock are set up.
        HospitalTimeSimulator.SetSecondsToSimulate(timeSpent);
    }

    private static bool ShouldUseLocalSave(LoginResponseData serverData)
    {
        // No server save at all, or still playing locally:
        if (serverData == null) return true;

        // No local save, or local save corrupted:
        if (DoesLocalSaveExist() == false || VerifyLocalSave() == false) return false;

        PlayerContainer playerLocal = GetLocalSavedPlayer();
        HospitalContainer hospitalLocal = GetLocalSavedHospital();

        // If isn't the same player, always use server:
        if (CheckLocalVsServerId(playerLocal, serverData.PlayerContainer) == false)
        {
            return false;
        }

        // If server one is further ahead than local - use server:
        if (HospitalContainer.IsFirstSaveMoreAdvanced(serverData.HospitalContainer, hospitalLocal))
        {
            return false;
        }

        if (PlayerPrefsManager.GetLocalPlayFlag())
        {
           // Player played locally, so the local save is the one to keep
           return true;
        }

        // Reached only when both saves exist, belong to the same player, the server save has no
        // more rooms than the local one, and the local play flag is not set.
        bool useLocal = IsLocalSaveNewerThanServer(serverData);
        return useLocal;
    }

    private static bool CheckLocalVsServerId(PlayerContainer local, PlayerContainer server)
    {
        if (PlayerPrefsManager.GetLocalPlayFlag())
        {
            // string.Compare treats two nulls as equal, so two missing IDs count as the same
            // player.
            bool equalsDeviceId = string.Compare(local.DeviceId, server.DeviceId) == 0;
            return equalsDeviceId;
        }

        // Otherwise compare player ID!
        bool equals = string.Compare(local.PlayerId, server.PlayerId) == 0;
        return equals;
    }

    private static bool IsLocalSaveNewerThanServer(LoginResponseData serverData)
    {
        // Both have a save and are the same ID, check time
        long localTimeSpentAway = GetLocalTimeSpentAway(serverData.CurrentUtc);
        // E.g. server UTC 1000 and local logout time 900 give a local time away of 100. If the
        // server reports 300 away, its save is older and the local one is used; equal values go to
        // the server.
        long serverTimeSpentAway = serverData.TimeSpentAway;
        if (serverTimeSpentAway > localTimeSpentAway)
        {
            // More time has passed since the server save than since the local one,
            // so the local save is newer
            return true;
        }

        return false;
    }

    private static void InitSavedPlayer(PlayerContainer container)
    {
        if (container != null)
        {
            // True only when experience, money and premium money are all zero; the flag is passed
            // to InitPlayerFromServer as is.
            bool presentHighAmount = container.Exp == 0 && container.Money == 0 && container.PremiumMoney == 0;
            PlayerProfile.InitPlayerFromServer(container, presentHighAmount);
        }
    }

    private static void InitSavedHospital(HospitalContainer container)
    {
        if (container != null)
        {
            // The container is only remembered here; its contents are applied later through
            // InitHospital.
            Hospital.RememberHospitalContainer(container);
        }
    }

    public static PlayerContainer GetLocalSavedPlayer()
    {
        string serverData = PlayerPrefsManager.GetSavedPlayer();
        PlayerContainer container = PlayerContainer.LoadPlayerDataFromString(serverData);
        return container;
    }

    public static HospitalContainer GetLocalSavedHospital()
    {
        string savedHospital = PlayerPrefsManager.GetSavedHospital();
        HospitalContainer container = HospitalContainer.LoadHospitalDataFromString(savedHospital);
        return container;
    }

    public static HospitalAnalyticsContainer GetLocalSavedLifetimeStats()
    {
        string savedStats = PlayerPrefsManager.GetSavedLifetimeStats();
        HospitalAnalyticsContainer container = HospitalAnalyticsContainer.LoadStatsFromString(savedStats);
        return container;
    }

    public static long GetLocalSaveTime()
    {
        string logoutTime = PlayerPrefsManager.GetLocalLogoutTimestamp();
        // No stored timestamp counts as time 0.
        if (logoutTime == null) return 0;
        long localTime = long.Parse(logoutTime);
        return localTime;
    }

    public static long GetLocalTimeSpentAway(long serverUTC)
    {
        long save = GetLocalSaveTime();
        long timeSpentAway = serverUTC - save;
        return timeSpentAway;
    }

    public static bool DoesLocalSaveExist()
    {
        PlayerContainer player = GetLocalSavedPlayer();
        HospitalContainer hospital = GetLocalSavedHospital();

        // Both the stored player string and the stored hospital string must parse to non-null
        // containers.
        return player != null && hospital != null;
    }

    public static bool VerifyLocalSave()
    {
        string savedPlayer = PlayerPrefsManager.GetSavedPlayer();
        string savedHash = PlayerPrefsManager.GetSavedPlayerChecksum();
        // Only the player string is checked against its stored checksum. A missing string or
        // missing checksum fails verification.
        if (savedPlayer == null || savedHash == null) return false;
        string newHash = PlayerPrefsManager.CalculatePlayerChecksum(savedPlayer);
        int result = string.Compare(newHash, savedHash);
        return result == 0;
    }

    #region Init third party

    public static void InitThirdParty()
    {
        InitAppsFlyer();
    }

    private static bool appsFlyerInitialized = false;
    private static void InitAppsFlyer()
    {
        // The static flag keeps the SDK to one initialisation per run, even if login state is
        // initialised again.
        if (appsFlyerInitialized) return;
        appsFlyerInitialized = true;

        AppsFlyer.setAppsFlyerKey("APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("APPSFLYER_APP_ID");
        AppsFlyer.init("APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        UnityMainThreadDispatcher.Instance().Enqueue(RegisterAppsFlyerIosUninstall());
        AppsFlyer.setIsDebug(HossimSettings.IsDebug);
    }

    private static IEnumerator RegisterAppsFlyerIosUninstall()
    {
        yield break;
    }

    private static bool soomlaInitialized = false;
    private static void InitSoomla(string playerId, bool isPayer)
    {
        // Skipped in testing builds, and the static flag limits it to one initialisation per run.
        // User consent is set to false, and payers get an is_payer tag.
        if (HossimSettings.IsTesting) return;
        if (soomlaInitialized) return;
        soomlaInitialized = true;

        string apiKey = "SOOMLA_API_KEY";
        Soomla.Traceback.SoomlaTraceback.Initialize(apiKey, playerId);
        Soomla.Traceback.SoomlaTraceback.SetUserConsent(false);
        if (isPayer) Soomla.Traceback.SoomlaTraceback.AddTags(new List<string> { "is_payer" });
    }

    #endregion
}
