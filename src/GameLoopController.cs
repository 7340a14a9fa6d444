/*
 * Runs the loaded hospital's game loop and controls its lifecycle: staged loading in a coroutine,
 * local and server autosaves, ping-based connection monitoring, focus loss and regain, timed
 * logouts, and switching between a visited hospital and the player's own. FixedUpdate steps every
 * subsystem and this class's own timers only while ShouldRunUpdate holds. Loading sets
 * IsLoadingSavingHospital at its start, which pauses ticking, autosaves and scene closing. It
 * clears the flag just before FinishHospitalCreation. Losing focus records the time, saves, and
 * opens a logout window. Regaining focus either simulates the missed time locally or refreshes the
 * session and waits for SessionRefreshed to supply server UTC.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

public class GameLoopController : MonoBehaviour {
    private static GameLoopController instance = null;

    public static GameLoopController Instance {
        get {
            if (instance == null) {
                // The scene is searched again whenever the cached reference compares equal to
                // null, which in Unity includes a destroyed component.
                instance = FindObjectOfType<GameLoopController>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Second counters built from deltaTime; each one is reset to zero when its kind of save runs.
    /// </summary>
    private float localAutosaveTimer = 0f;
    private float serverAutosaveTimer = 0f;
    private float eventAutosaveTimer = 0f;

    /// <summary>
    /// Seconds since the last successful ping; at 72 the connection is marked lost. nextPing counts
    /// toward the next ping request, which is sent every 12 seconds.
    /// </summary>
    private float lastPingTime = 0f;
    private float nextPing = 0f;

    /// <summary>
    /// Set by CheckConnectionLoss; cleared by a successful ping or at the start of a hospital load.
    /// </summary>
    public bool ConnectionLost = false;
    /// <summary>
    /// Counts only while ConnectionLost is set; at 24 seconds HasReconnectionFailed becomes true
    /// and pinging stops.
    /// </summary>
    private float reconnectionTime = 0f;

    /// <summary>
    /// Created only when a ping reports maintenance; CheckAutoLogout saves and logs out once it
    /// finishes. Cleared when a load starts.
    /// </summary>
    private TimeObject AutoLogoutTime;
    /// <summary>
    /// Created on each focus loss; if it has finished when focus returns in online play, the scene
    /// reloads without saving.
    /// </summary>
    private TimeObject lostFocusLogoutTime;
    /// <summary>
    /// Set only when focus regain requests a session refresh, so only that refresh resets the clock
    /// and simulates the time spent away.
    /// </summary>
    private bool awaitingServerUtc;

    #region Unity functions

    /// <summary>
    /// In FixedUpdate, Time.deltaTime returns the fixed timestep. All timers therefore advance in
    /// fixed steps. The autosave checks run after every subsystem step of the same tick, so a save
    /// includes that tick's changes.
    /// </summary>
    public void FixedUpdate() {
        if (ShouldRunUpdate()) {
            PatientGenerator.Instance.UpdateStep();
            SpecialPatientGenerator.GetGenerator(PatientClass.Special).UpdateStep();
            SpecialPatientGenerator.GetGenerator(PatientClass.Vip).UpdateStep();

            CityPatientGroupManager.Instance.UpdateStep();
            StaffHiringManager.UpdateStep(Time.deltaTime);
            PatientBlockerManager.Instance.UpdateStep(Time.deltaTime);
            PatientCommentManager.Instance.UpdateStep(Time.deltaTime);
            WarehouseDailyStore.Instance.UpdateStep();
            BlueprintStore.Instance.UpdateStep();
            ResearchCraftManager.Instance.UpdateStep();
            HospitalGlobalEffects.Instance.UpdateStep();
            QuestManager.UpdateStep();
            HospitalAlertManager.Instance.UpdateStep(Time.deltaTime);
            CityEventManager.UpdateStep(Time.deltaTime);
            ServerPingLoop();
            CheckAutosaves(Time.deltaTime);
            CheckEventAutosave(Time.deltaTime);
            CheckAutoLogout();
            AnalyticsManager.CheckPlayTimeEvents();
        }
    }

    public void Update() {
        if (ShouldRunUpdate()) {
            // Analytics is stepped once per rendered frame rather than per physics tick.
            AnalyticsManager.UpdateStep(Time.deltaTime);
        }
    }

    public static bool ShouldRunUpdate() {
        // Both conditions must be false: offline-time simulation and hospital load/save each pause
        // every per-tick step.
        return !GameStateManager.IsSimulatingTime && !GameStateManager.IsLoadingSavingHospital;
    }

    /// <summary>
    /// With saveGame false, both the autosave and the event score save are skipped before the login
    /// scene loads.
    /// </summary>
    public void CloseHospitalSceneAndReload(bool saveGame = true) {
        CloseHospitalScene(saveGame);
        SceneController.LoadLogin();
    }

    private void CloseHospitalScene(bool performSave = true) {
        // Closing is ignored during a load or save, so a hospital is never torn down half built.
        if (GameStateManager.IsLoadingSavingHospital) {
            return;
        }
        // An in-progress grid move is reverted before saving, so the saved state has the item back
        // at its idle position.
        if (GameStateManager.Instance.IsMovingGridItem()) {
            GameController.Instance.RevertToIdle();
            UIController.Instance.UpdateUIState();
        }

        if (performSave) {
            // AutoSaveGame does nothing while visiting another hospital, so closing a visited
            // hospital writes no save.
            AutoSaveGame(saveServer: true);
        }

        if (performSave && ShouldPerformEventAutosave()) {
            PerformEventAutosave();
        }

        if (!GameStateManager.LocalPlay) {
            ServerCommunicator.Instance.CloseConnection();
        }

        // Clearing the container and the visiting flag makes the next load start from the player's
        // own hospital data.
        Hospital.DataContainer = null;
        Hospital.DestroyHospital();
        GameStateManager.IsVisitingHospital = false;
    }

    private void CheckAutoLogout() {
        if (AutoLogoutTime != null) {
            if (AutoLogoutTime.HasFinished) {
                CloseHospitalScene(true);
                SceneController.LoadLogin();
            }
        }
    }

    #endregion

    #region Autosave

    /// <summary>
    /// The timers keep growing while autosave is disabled. A save can therefore happen on the first
    /// eligible tick after a block lifts. A server save also writes locally and resets both timers.
    /// Example: with the local timer near 30 and the server timer at 300, only the server branch
    /// runs.
    /// </summary>
    private void CheckAutosaves(float deltaTime) {
        localAutosaveTimer += deltaTime;
        serverAutosaveTimer += deltaTime;

        if (!IsAutoSaveEnabled()) {
            return;
        }

        if (GameStateManager.Instance.IsMovingGridItem()) {
            return;
        }

        bool performServerAutosave = ShouldPerformServerAutosave();
        bool performLocalAutosave = ShouldPerformLocalAutoSave();
        if (performServerAutosave) {
            AutoSaveGame(true, true);
        } else if (performLocalAutosave) {
            AutoSaveGame(true, false);
        }
    }

    private bool ShouldPerformLocalAutoSave() {
        return localAutosaveTimer >= 30f;
    }

    private bool ShouldPerformServerAutosave() {
        return serverAutosaveTimer >= 300f;
    }

    /// <summary>
    /// False in tests, during simulation or loading, while visiting, before a load has completed,
    /// or while autosave is manually blocked.
    /// </summary>
    private bool IsAutoSaveEnabled() {
        if (HossimSettings.IsTesting || !ShouldRunUpdate() || GameStateManager.IsVisitingHospital) {
            return false;
        }
        if (!GameStateManager.HospitalLoadedSuccessfully || GameStateManager.AutosaveManuallyBlocked) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The containers are built once and shared by both targets. Each timer is reset whenever its
    /// target is requested, even if SaveLocal declines to write or SaveToServer sends nothing.
    /// </summary>
    public void AutoSaveGame(bool saveLocal = true, bool saveServer = true) {
        if (!IsAutoSaveEnabled()) {
            return;
        }

        HospitalContainer hospital = HospitalContainer.CompleteHospitalToContainer();
        PlayerContainer player = PlayerContainer.PlayerToContainer(true);
        HospitalAnalyticsContainer lifetimeStats = AnalyticsManager.LifetimeStats;

        if (saveLocal) {
            SaveLocal(hospital, player, lifetimeStats);
            localAutosaveTimer = 0;
        }
        if (saveServer) {
            SaveToServer(hospital, player, lifetimeStats);
            serverAutosaveTimer = 0;
        }
    }

    private void SaveToServer(HospitalContainer hospital, PlayerContainer player, HospitalAnalyticsContainer lifetimeStats) {
        if (hospital == null || player == null) {
            return;
        }
        // No request is made in local play or while the connection is marked lost. The hospital's
        // beauty value is sent along with the containers.
        if (!GameStateManager.LocalPlay && !ConnectionLost) {
            int beautyValue = AestheticsNeedManager.Instance.HospitalBeautyValue;
            ServerCommunicator.Instance.RequestAutosave(hospital, player, lifetimeStats, beautyValue);
        }
    }

    private void SaveLocal(HospitalContainer hospital, PlayerContainer player, HospitalAnalyticsContainer lifetimeStats) {
        if (hospital == null || player == null) {
            return;
        }

        // The stored save is read back first so that a state judged less advanced never overwrites
        // it; a refusal is logged instead.
        HospitalContainer savedHospital = LoginController.GetLocalSavedHospital();
        PlayerContainer savedPlayer = LoginController.GetLocalSavedPlayer();

        if (!ShouldOverwriteLocalSave(hospital, player, savedHospital, savedPlayer)) {
            LogAutosaveException(hospital, player, savedHospital, savedPlayer);
            return;
        }

        // Hospital, player, a Unix timestamp of TimeManager.Now, and lifetime stats are each set,
        // and then a single Commit follows all four writes.
        string hospitalJson = hospital.ToJson();
        PlayerPrefsManager.SetSavedHospital(hospitalJson);
        
        string playerJson = JsonConvert.SerializeObject(player);
        PlayerPrefsManager.SetSavedPlayer(playerJson, true);
        
        DateTime now = TimeManager.Now;
        string nowUnixStamp = TimeManager.DateTimeToUnixTimeStamp(now).ToString();
        PlayerPrefsManager.SetLocalLogoutTimestamp(nowUnixStamp);
        
        string lifetimeStatsJson = lifetimeStats.ToJson();
        PlayerPrefsManager.SetSavedLifetimeStats(lifetimeStatsJson);

        PlayerPrefsManager.Commit();
    }

    /// <summary>
    /// Called only after ShouldOverwriteLocalSave returned false, which requires both stored
    /// containers to be non-null, so their room count and Exp can be read.
    /// </summary>
    private void LogAutosaveException(HospitalContainer hospital, PlayerContainer player, HospitalContainer localHospital, PlayerContainer localPlayer) {
        string crashlyticsVerboseText = "Local save would revert game to a worse state.";
        int roomsCount = hospital.GetRoomsCount();
        int localRoomsCount = localHospital.GetRoomsCount();
        crashlyticsVerboseText = "Rooms: {0} new vs. {1} old. Exp: {2} new vs {3} old";
        crashlyticsVerboseText = string.Format(crashlyticsVerboseText, roomsCount, localRoomsCount, player.Exp, localPlayer.Exp);

        CrashManager.LogCrashlytics(crashlyticsVerboseText);
        string crashlyticsTitle = "Local autosave would revert game to worse state!";
        CrashManager.LogException("HospitalSaving", crashlyticsTitle);
    }

    /// <summary>
    /// Overwrite when nothing is stored or the stored Exp is 0. Keep the stored save if its Exp is
    /// higher. Otherwise compare the hospitals. Example: stored Exp 500 and current 480 gives
    /// false. Stored 480 and current 500 overwrites unless IsFirstSaveMoreAdvanced judges the
    /// stored hospital ahead.
    /// </summary>
    private bool ShouldOverwriteLocalSave(HospitalContainer hospital, PlayerContainer player, HospitalContainer localHospital, PlayerContainer localPlayer) {
        if (localHospital == null || localPlayer == null) {
            return true;
        }
        if (localPlayer.Exp == 0) {
            return true;
        }
        if (localPlayer.Exp > player.Exp) {
            return false;
        }
        bool hasFirstMoreAdvanced = HospitalContainer.IsFirstSaveMoreAdvanced(localHospital, hospital);
        return !hasFirstMoreAdvanced;
    }

    #endregion

    #region Network connectivity

    /// <summary>
    /// Nothing advances in local play or while backgrounded. Both ping timers therefore freeze
    /// until focus returns.
    /// </summary>
    private void ServerPingLoop() {
        if (GameStateManager.LocalPlay || GameStateManager.ApplicationSentToBackground) {
            return;
        }

        lastPingTime += Time.deltaTime;
        nextPing += Time.deltaTime;
        // Once the connection has been lost for 24 seconds, this loop sends no more pings.
        if (nextPing >= 12f && !HasReconnectionFailed()) {
            ServerCommunicator.Instance.RequestPing();
            nextPing = 0f;
        }

        // The loss check runs only while connected. The reconnection timer runs only while lost.
        if (ConnectionLost) {
            reconnectionTime += Time.deltaTime;
        } else {
            CheckConnectionLoss();
        }
    }

    /// <summary>
    /// Six missed 12-second ping intervals reach the 72-second limit. The dialog is shown, the
    /// player is marked logged out, and the reconnection timer starts from zero. Returns the
    /// current lost state even when nothing changed.
    /// </summary>
    public bool CheckConnectionLoss() {
        if (GameStateManager.LocalPlay) {
            return false;
        }

        if (lastPingTime >= 72f) {
            ConnectionLossDialog.Instance.ToggleVisibility(show: true);
            GameStateManager.Instance.IsLoggedIn = false;

            reconnectionTime = 0f;
            ConnectionLost = true;
        }

        return ConnectionLost;
    }

    public bool HasReconnectionFailed() {
        return ConnectionLost && reconnectionTime >= 24f;
    }

    public void PingRequestHandled(bool success, bool isMaintenance, bool hasLostSession) {
        // The AutoLogoutTime null check shows the maintenance dialog and schedules the logout only
        // once per load.
        if (isMaintenance && AutoLogoutTime == null) {
            GenericAdvisorDialog.Instance.ShowMaintenanceInfoDialog();
            AutoLogoutTime = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(180d));
        }

        // A lost session returns before the success branch, so the ping timers and ConnectionLost
        // stay unchanged.
        if (hasLostSession) {
            GenericAdvisorDialog.Instance.ShowSessionLostInfoDialog();
            return;
        }

        // A successful ping resets the 72-second countdown and clears the lost state. It does not
        // reset reconnectionTime, which ServerPingLoop only reads while lost.
        if (success) {
            lastPingTime = 0f;
            ConnectionLost = false;
            // user may be logged out due connection problems
            // for now we just re-login user silently
            if (!GameStateManager.Instance.IsLoggedIn) {
                ServerCommunicator.Instance.RequestRefreshSession();
            }
        }
    }

    #endregion

    #region Hospital loading

    /// <summary>
    /// The handle is cleared first so that StartHospital is not blocked by a stale value.
    /// </summary>
    private void Start() {
        loadingCoroutine = null;
        CrashManager.LogCrashlytics("Started loading hospital...");
        StartHospital();
    }

    /// <summary>
    /// Non-null while the loading coroutine runs. StartHospital ignores calls until the coroutine
    /// clears it at its end.
    /// </summary>
    private Coroutine loadingCoroutine;

    public void StartHospital() {
        if (loadingCoroutine != null) {
            return;
        }
        loadingCoroutine = StartCoroutine(startHospitalLoadingCoroutine());
    }

    /// <summary>
    /// Resets per-load state. It clears the pending maintenance logout and the lost flag, zeroes
    /// the phase counter, and raises IsLoadingSavingHospital, which pauses ticking, autosaves and
    /// CloseHospitalScene.
    /// </summary>
    private void InitHospitalLoading() {
        AutoLogoutTime = null;
        ConnectionLost = false;
        GameStateManager.CurrentLoadingPhase = 0;

        SceneController.ResetIdGenerators();
        GameStateManager.HospitalLoadedSuccessfully = false;
        GameStateManager.IsLoadingSavingHospital = true;

        UIController.Instance.HospitalLoadingStarted();
        if (PlayerProfile.CurrentPlayer.IsNewlyRegistered) {
            AudioManager.Instance.EnableAllSounds();    // so the player hears the sounds
        }
        GameController.Instance.CreateGameObjectParents();
    }

    /// <summary>
    /// Five phases: setup, create, init, optional offline simulation, and support gifts. Each phase
    /// bumps CurrentLoadingPhase and waits LoadingPhaseDelay before the next one.
    /// </summary>
    private IEnumerator startHospitalLoadingCoroutine() {
        InitHospitalLoading();

        if (Application.isEditor) {
            FacebookManager.InitFacebook();
        }

        GameStateManager.CurrentLoadingPhase++;
        CrashManager.LogCrashlytics("1st hospital loading phase done");
        yield return new WaitForSeconds(HossimSettings.LoadingPhaseDelay);
        
        Hospital.Instance.CreateHospital();
        GameStateManager.CurrentLoadingPhase++;
        CrashManager.LogCrashlytics("2nd hospital loading phase done");
        yield return new WaitForSeconds(HossimSettings.LoadingPhaseDelay);
        
        Hospital.Instance.InitHospital();
        GameStateManager.CurrentLoadingPhase++;
        CrashManager.LogCrashlytics("3rd hospital loading phase done");
        yield return new WaitForSeconds(HossimSettings.LoadingPhaseDelay);
        
        if (ShouldRunTimeSimulation()) {
            HospitalTimeSimulator.SimulateHospital();
        }
        GameStateManager.CurrentLoadingPhase++;
        CrashManager.LogCrashlytics("4th hospital loading phase done");
        yield return new WaitForSeconds(HossimSettings.LoadingPhaseDelay);
        
        SupportGiftsManager.ClaimSupportGifts();
        GameStateManager.CurrentLoadingPhase++;
        CrashManager.LogCrashlytics("5th hospital loading phase done");
        yield return new WaitForSeconds(HossimSettings.LoadingPhaseDelay);
        
        MoveCameraToInitialPosition();
        // The loading flag is cleared before FinishHospitalCreation because its AutoSaveGame call
        // needs ShouldRunUpdate to be true.
        GameStateManager.IsLoadingSavingHospital = false;
        FinishHospitalCreation();
        loadingCoroutine = null;
    }

    /// <summary>
    /// No simulation when visiting, when there is no saved data, for a newly registered player, or
    /// when the tutorial disallows it.
    /// </summary>
    public bool ShouldRunTimeSimulation() {
        if (GameStateManager.IsVisitingHospital || Hospital.DataContainer == null || PlayerProfile.CurrentPlayer.IsNewlyRegistered) {
            return false;
        }
        if (!TutorialActionManager.ShouldRunTimeSimulation()) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Rebuilds walls for placed rooms and construction sites, then notifies the daily,
    /// subscription and UI managers. HospitalLoadedSuccessfully is set before the own-hospital
    /// AutoSaveGame, because IsAutoSaveEnabled rejects saves until it is true. A visited hospital
    /// only gets the requested player's name shown.
    /// </summary>
    public void FinishHospitalCreation() {
        CrashManager.LogCrashlytics("Finishing hospital creation...");
        RoomWallManager.RebuildRoomWalls(RoomManager.PlacedRooms);
        RoomWallManager.RebuildRoomWalls(RoomManager.ConstructionSites);
        HospitalEnvironmentManager.Instance.UpdateEnvironment();

        DailyLoginManager.Instance.CheckDailyStreak();
        PremiumSubManager.HospitalLoadingFinished();
        UIController.Instance.HospitalLoadingFinished();

        if (PlayerProfile.CurrentPlayer.IsNewlyRegistered) {
            PlayerProfile.CurrentPlayer.InitNewlyRegisteredUser();
            UIController.Instance.MainUIController.HospitalLoaded();
        }

        GameStateManager.HospitalLoadedSuccessfully = true;

        if (GameStateManager.IsVisitingHospital) {
            if (NeighbourRequestManager.Instance.RequestedPlayerName != null) {
                string requestedPlayerName = NeighbourRequestManager.Instance.RequestedPlayerName;
                UIController.Instance.MainUIController.RefreshName(requestedPlayerName);
            }
        } else {
            AutoSaveGame();
            FacebookManager.GameLoadingCompleted();
            QuestTrigger.CheckQuestTriggers();
            PremiumSaleManager.Instance.GameLoadingCompleted();
            TimedContentManager.Instance.GameLoadingFinished();
            AbGroupTestingManager.GameLoadingFinished();
        }

        if (AudioManager.Instance != null) {
            AudioManager.Instance.ResetMusicTimer(2);
        }

        CrashManager.LogCrashlytics("Collecting garbage...");
        // Forces a full collection once loading finishes.
        GC.Collect();
        CrashManager.LogCrashlytics("Hospital creation done! Logging analytics...");

        // Analytics and the subsequent Init call are skipped in tests and for visited hospitals.
        if (!HossimSettings.IsTesting && !GameStateManager.IsVisitingHospital) {
            AnalyticsManager.HospitalLoadingFinished();
            MobusiImplementation.Instance.Init();
        }

        AchievementsManager.Instance.SyncAchievements();
    }

    /// <summary>
    /// Aims the camera at the cell five columns right of the entrance. The camera stays put if the
    /// entrance is null or GetGridCell returns null for that column.
    /// </summary>
    private void MoveCameraToInitialPosition() {
        GridCell startCell = Hospital.Instance.HospitalEntrance;
        if (startCell == null) {
            return;
        }
        GridCell midTargetCell = GridManager.Instance.GetGridCell(startCell.GridX + 5, startCell.GridY);
        if (midTargetCell == null) {
            return;
        }
        CameraManager.Instance.AnimateCameraOverTarget(midTargetCell.Position, true);
    }

    #endregion

    #region Application focus lost and gained

    /// <summary>
    /// The timer always accumulates. A save fires on the first tick past 30 seconds in which the
    /// player is taking part in an active event.
    /// </summary>
    private void CheckEventAutosave(float deltaTime) {
        eventAutosaveTimer += deltaTime;
        if (ShouldPerformEventAutosave() && eventAutosaveTimer > 30f) {
            PerformEventAutosave();
        }
    }

    private bool ShouldPerformEventAutosave() {
        if (GameStateManager.LocalPlay) {
            return false;
        }
        // Requires online play, a current event that is active, and participation in it.
        if (CityEventManager.CurrentEvent == null || !CityEventManager.CurrentEvent.IsActive || !CityEventManager.IsParticipatingInEvent) {
            return false;
        }
        return true;
    }

    private void PerformEventAutosave() {
        // Sends the current score with the event's goal scores and restarts the 30-second
        // interval.
        ServerCommunicator.Instance.RequestSaveEventScore(CityEventManager.CurrentEventScore, CityEventManager.CurrentEvent.GetGoalScores());
        eventAutosaveTimer = 0f;
    }

    public void CloseApplication() {
        // Notifications are told about the focus loss before the scene closes with a save.
        NotificationsManager.Instance.FocusIsLost();
        CloseHospitalScene(true);
    }

    private void OnApplicationQuit() {
        // Quit saves only in the editor.
        if (Application.isEditor) {
            CloseHospitalScene(true);
        }
    }

    /// <summary>
    /// Focus changes during loading or simulation are ignored entirely. Losing focus while visiting
    /// goes straight back to login; the save it requests is skipped because visiting blocks
    /// autosave.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus) {
        if (!ShouldRunUpdate()) {
            return;
        }

        if (!hasFocus && GameStateManager.IsVisitingHospital) {
            CloseHospitalSceneAndReload();
        } else if (hasFocus) {
            AppGainedFocus();
        } else {
            AppLostFocus();
        }
    }

    /// <summary>
    /// Acts only after AppLostFocus set ApplicationSentToBackground. Local play re-initialises the
    /// clock and simulates the gap. Example: TimeLeftHospital 120 seconds before Now simulates 120
    /// seconds. Online play reloads without saving if GetCommState is false outside a dialog trip,
    /// or once the logout window has passed. Otherwise it refreshes the session and waits for
    /// SessionRefreshed.
    /// </summary>
    private void AppGainedFocus() {
        if (GameStateManager.ApplicationSentToBackground) {
            if (GameStateManager.LocalPlay) {
                if (Application.isEditor) {
                    long unixUtc = TimeManager.DateTimeToUnixTimeStamp(TimeManager.Now);
                    TimeManager.Init(unixUtc);
                } else {
                    TimeManager.Init(0);
                }

                double secondsAway = TimeManager.Now.Subtract(GameStateManager.Instance.TimeLeftHospital).TotalSeconds;
                SimulateTimeSpentInBackground((float)secondsAway);
            } else if (!ServerCommunicator.Instance.GetCommState() && !GameStateManager.PlayerSentOutsideForDialog) {
                CloseHospitalSceneAndReload(false);
            } else if (lostFocusLogoutTime != null && lostFocusLogoutTime.HasFinished) {
                CloseHospitalSceneAndReload(false);
            } else {
                awaitingServerUtc = true;
                ServerCommunicator.Instance.RequestRefreshSession();
            }

            // Cleared on every path, so a second focus gain does nothing.
            GameStateManager.ApplicationSentToBackground = false;
            NotificationsManager.Instance.FocusIsGained();
        }
    }

    /// <summary>
    /// Order matters: the move is reverted and TimeLeftHospital recorded before saving. The logout
    /// window opens from the moment focus is lost.
    /// </summary>
    private void AppLostFocus() {
        // revert ongoing move if any
        if (GameStateManager.Instance.IsMovingGridItem()) {
            GameController.Instance.RevertToIdle();
            UIController.Instance.UpdateUIState();
        }
        GameStateManager.ApplicationSentToBackground = true;
        GameStateManager.Instance.TimeLeftHospital = TimeManager.Now;
        NotificationsManager.Instance.FocusIsLost();
        AutoSaveGame();
        if (ShouldPerformEventAutosave()) {
            PerformEventAutosave();
        }
        lostFocusLogoutTime = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(180d));
    }

    /// <summary>
    /// Outside a dialog trip, a failed refresh or more than 180 seconds away reloads with a save.
    /// Otherwise the player is marked logged in. The clock is reset from server UTC and the away
    /// time simulated only when awaitingServerUtc was set by focus regain.
    /// </summary>
    public void SessionRefreshed(bool success, float timeSpentAway, double serverUtc) {
        if (!GameStateManager.PlayerSentOutsideForDialog) {
            if (!success || timeSpentAway > 180f) {
                CloseHospitalSceneAndReload();
                return;
            }
        }

        GameStateManager.PlayerSentOutsideForDialog = false;
        GameStateManager.Instance.IsLoggedIn = true;
        if (awaitingServerUtc) {
            TimeManager.Init(serverUtc);
            SimulateTimeSpentInBackground(timeSpentAway);
            awaitingServerUtc = false;

            UIController.Instance.AppRegainedFocus();
        }
    }

    /// <summary>
    /// Does nothing when ShouldRunTimeSimulation is false, in which case
    /// ApplicationSentToBackground is left as it was.
    /// </summary>
    private void SimulateTimeSpentInBackground(float timeAway) {
        if (!ShouldRunTimeSimulation()) {
            return;
        }

        HospitalTimeSimulator.SetSecondsToSimulate(timeAway);
        HospitalTimeSimulator.SimulateHospital();
        GameStateManager.ApplicationSentToBackground = false;
    }

    #endregion

    #region Hospital visiting related

    /// <summary>
    /// Ignored for a null container or during a load. TimeLeftHospital is taken from DateTime.Now,
    /// not TimeManager.Now. The visited container is remembered, the current hospital cleared, and
    /// the same loading coroutine reused. Because the visiting flag is set first, that load neither
    /// simulates time nor autosaves.
    /// </summary>
    public void VisitHospital(HospitalContainer container) {
        if (container == null) { 
            return;
        }
        if (GameStateManager.IsLoadingSavingHospital) {
            return;
        }

        GameStateManager.IsVisitingHospital = true;
        InputManager.Instance.UpdateAllowedInput();
        GameStateManager.Instance.TimeLeftHospital = DateTime.Now;

        Hospital.RememberHospitalContainer(container);
        Hospital.ClearHospital();
        UIController.Instance.VisitHospital();
        AnalyticsManager.HospitalLoadingStarted("OtherHospitalVisit");
        StartHospital();
    }

    /// <summary>
    /// Clears the visiting flag before reloading, so the load uses the player's own data and
    /// re-enables autosave at the end.
    /// </summary>
    public void ReturnToOwnHospital() {
        if (GameStateManager.IsLoadingSavingHospital) {
            return;
        }

        Hospital.ClearHospital();
        GameStateManager.IsVisitingHospital = false;
        InputManager.Instance.UpdateAllowedInput();
        UIController.Instance.ReturnToOwnHospital();
        AnalyticsManager.HospitalLoadingStarted("ReturnToOwnHospital");
        StartHospital();
    }

    #endregion
}
