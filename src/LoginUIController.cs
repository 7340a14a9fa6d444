/*
 * Drives the login scene: each fixed step it keeps the loading text localized, logs a one-time
 * long-timeout report and, unless a generic advisor dialog is open, either retries the server on a
 * countdown or falls back to the local save. Server callbacks such as CommunicationEstablished,
 * FailedToConnect or ActiveSessionExists clear AttemptingToConnect and reset the countdown, so the
 * retry delay depends on which one fired. HospitalDataFetched raises a flag that the next check
 * turns into a single scene-loading coroutine, which marks the game load in progress and so ends
 * further auto-connect attempts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class LoginUIController : MonoBehaviour
{
    private static LoginUIController instance = null;

    public GameObject DebugUIElements;
    public TextMeshProUGUI LoadingText;
    public TextMeshProUGUI ResetConfirmedText;
    public TextMeshProUGUI ContactUsText;
    public Image LoaderSpinner;
    public UIElement ConnectionIssuesDialog;

    private bool loadingTextLocalized;
    private bool confirmReset;

    /// <summary>
    /// True between a connection attempt and its outcome; FailedToConnect ignores calls while it is
    /// false, so a failure is shown once per attempt.
    /// </summary>
    public bool AttemptingToConnect;
    /// <summary>
    /// Seconds left until the next automatic attempt; starting at zero makes the first eligible
    /// fixed step try at once.
    /// </summary>
    private float nextAutoConnectTime = 0.0f;
    private static bool hospitalDataFetched = false;
    private bool loggedTimeout;

    // game load
    private Coroutine loadingCoroutine;

    public static LoginUIController Instance
    {
        get
        {
            return instance;
        }
    }

    private void Start()
    {
        CrashManager.LogCrashlytics("LoginUIController start...");

        InitGameState();
        InitUIElements();
    }

    private void InitGameState()
    {
        LoginController.InitLoginState();

        CrashManager.LogCrashlytics("Game state initialized");
        instance = this;
        loadingCoroutine = null;
        confirmReset = false;
        hospitalDataFetched = false;
        loadingTextLocalized = false;
        loggedTimeout = false;
    }

    private void InitUIElements()
    {
        DebugUIElements.SetActive(!HossimSettings.AutoLogin);
        ChangeSpinnerColor(Color.white);
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step. The timeout check runs before the
    /// dialog check so it is logged even while a dialog is open, whereas the countdown, the
    /// hospital load check and LoginController.UpdateStep all pause while one is visible.
    /// </summary>
    private void FixedUpdate()
    {
        if (!loadingTextLocalized)
            UpdateLoadingText();

        VeryLongTimeoutCheck();
        if (IsInfoDialogShown())
            return;

        // attempt to connect automatically
        if (LoginController.FinishedInitLoginState && !LoginController.IsGameLoadInProgress && HossimSettings.AutoLogin)
        {
            nextAutoConnectTime -= Time.deltaTime;
            if (nextAutoConnectTime <= 0)
            {
                if (LoginController.ShouldTryToGoToServer())
                {
                    EstablishConnection();
                    // After an attempt the next retry waits 3 seconds; the failure handlers later
                    // push this to 5 or 10.
                    nextAutoConnectTime = 3f;
                }
                else
                {
                    // PlayLocally ends in HospitalDataFetched, so the check below starts the load
                    // in this same step, and the coroutine sets IsGameLoadInProgress before its
                    // first yield, which keeps this branch from running again.
                    PlayLocally();
                }
            }
        }

        // if we loaded the data, start loading the hospital

        if (ShouldStartLoadingHospital())
        {
            StartLoadingHospital();
        }

        LoginController.UpdateStep();
    }

    private void VeryLongTimeoutCheck()
    {
        if (loggedTimeout)
            return;

        // Example: if TimeoutTimer holds 5 seconds of real time, the report fires once
        // realtimeSinceStartup passes 65, and only once because of loggedTimeout.
        float diff = Time.realtimeSinceStartup - LoginController.TimeoutTimer;
        // check if we timed out
        if (diff > 60f)
        {
            CrashManager.LogCrashlytics("Very long timeout: " + diff + ". Showing dialog: " + IsInfoDialogShown());
            LoginController.SetCrashlyticsConnectionKeys(diff);
            CrashManager.LogException("Application", "Very long login scene timeout occured");
            loggedTimeout = true;
        }
    }

    private bool ShouldStartLoadingHospital()
    {
        return hospitalDataFetched && !LoginController.IsGameLoadInProgress;
    }

    /// <summary>
    /// Clears ShouldHandleLoginTimeout and hides the connection issues dialog before the load
    /// begins; the spinner turns light green only if the hex constant parses.
    /// </summary>
    public void HospitalDataFetched()
    {
        hospitalDataFetched = true;
        LoginController.ShouldHandleLoginTimeout = false;
        UIUtil.ShowHideUiElement(ConnectionIssuesDialog, false, false);

        if (ColorUtility.TryParseHtmlString(Constants.HexColorLightGreen, out Color color))
        {
            ChangeSpinnerColor(color);
        }
    }

    private void EstablishConnection()
    {
        CrashManager.LogCrashlytics("Attempting to establish server connection");
        AttemptingToConnect = true;
        if (ServerCommunicator.Instance.GetCommState())
        {
            CommunicationEstablished();
        }
        else
        {
            // connection needs to be established first, once it is established, the CommunicationEstablished method 
            // will be called - it will automatically request login information
            ServerCommunicator.Instance.EstablishConnection();
        }
    }

    public void CommunicationEstablished()
    {
        CrashManager.LogCrashlytics("Server communication established");
        LoginController.ServerSocketOpenedAtLeastOnce = true;
        ServerCommunicator.Instance.RequestLogin(false, true);
    }

    /// <summary>
    /// The in-memory hospital and player are cleared first, so without a local save both stay null
    /// when HospitalDataFetched starts the scene load.
    /// </summary>
    public void PlayLocally()
    {
        Debug.Log("Playing locally!");
        Hospital.DataContainer = null;
        PlayerProfile.CurrentPlayer = null;

        // load the local save only if it exists
        if (PlayerPrefsManager.DoesLocalSaveExist())
        {
            LoginController.LoadHospitalFromLoginResponse(null, true);
        }

        // move to appropriate scene
        GameStateManager.LocalPlay = true;
        PlayerPrefsManager.SetLocalPlayFlag(true);
        HospitalDataFetched();
    }

    public void ServerMaintenance()
    {
        string message = LocalizationManager.GetText("SYSTEM_SERVERMAINTENANCE_TEXT");
        GenericAdvisorDialog.Instance.ShowDialog(message, LocalizationManager.GetText("CONFIRMATION_OK"), null, AdvisorDialogSprites.Warning);

        // Maintenance, registration failure and update prompts all retry after 5 seconds, and the
        // countdown stays paused while the advisor dialog is visible.
        nextAutoConnectTime = 5f;
        AttemptingToConnect = false;
        LoginController.ShouldHandleLoginTimeout = false;
    }

    public void FailedToConnect()
    {
        // Later failures for the same attempt are ignored because AttemptingToConnect is cleared
        // below.
        if (!AttemptingToConnect)
            return;

        // This is not the generic advisor dialog, so auto-connect keeps counting down and retries
        // after 5 seconds while it is shown.
        UIUtil.ShowHideUiElement(ConnectionIssuesDialog, true, false);

        nextAutoConnectTime = 5f;
        AttemptingToConnect = false;
    }

    public void FailedToRegister()
    {
        string message = LocalizationManager.GetText("SYSTEM_SERVERMAINTENANCE_TEXT");
        GenericAdvisorDialog.Instance.ShowDialog(message, LocalizationManager.GetText("CONFIRMATION_OK"), null, AdvisorDialogSprites.Warning);

        nextAutoConnectTime = 5f;
        AttemptingToConnect = false;
    }

    public void GameShouldUpdate()
    {
        var msg = LocalizationManager.GetText("SYSTEM_UPDATEAVAILABLE_TEXT");
        GenericAdvisorDialog.Instance.ShowDialog(msg,
            LocalizationManager.GetText("CONFIRMATION_OK"), null,
            AdvisorDialogSprites.UpdatePanel);
        AttemptingToConnect = false;
        nextAutoConnectTime = 5f;
        LoginController.ShouldHandleLoginTimeout = false;
    }

    public void ActiveSessionExists()
    {
        var msg = LocalizationManager.GetText("SYSTEM_DIFFERENTDEVICE_TEXT");
        // Confirming repeats the login request with its first argument true, unlike the request in
        // CommunicationEstablished, then hides the dialog.
        var okAction = new Action(() =>
        {
            ServerCommunicator.Instance.RequestLogin(true, true);
            GenericAdvisorDialog.Instance.ToggleVisibility(false);
        });

        GenericAdvisorDialog.Instance.ShowDialog(msg,
            LocalizationManager.GetText("CONFIRMATION_OK"), okAction,
            AdvisorDialogSprites.LogoutPanel);
        AttemptingToConnect = false;
        nextAutoConnectTime = 10f;
        LoginController.ShouldHandleLoginTimeout = false;

    }

    public void LocalLoginButtonClicked()
    {
        PlayLocally();
    }

    public void LocalResetButtonClicked()
    {
        // Two-click confirmation: the first click only arms the reset and the second performs it;
        // the armed state lasts until that second click or the next Start.
        if (!confirmReset)
        {
            confirmReset = true;
            return;
        }

        if (PlayerPrefsManager.DoesLocalSaveExist())
        {
            PlayerPrefsManager.ClearPlayerPrefs();
            Hospital.DataContainer = null;
            PlayerProfile.CurrentPlayer = null;
        }

        confirmReset = false;
        // The confirmation text shows for 2 seconds even when there was no local save to clear.
        StartCoroutine(ShowResetInfo());
    }

    private IEnumerator ShowResetInfo()
    {
        ResetConfirmedText.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        ResetConfirmedText.gameObject.SetActive(false);
    }

    // debug button method
    public void LoginToServerButtonClicked()
    {
        ServerSettings.UsingProductionServer = true;
        ServerCommunicator.Instance.InitCommMethods();
        EstablishConnection();
    }

    // debug button method
    public void LoginToTestingServerButtonClicked()
    {
        ServerSettings.UsingProductionServer = false;
        ServerCommunicator.Instance.InitCommMethods();
        EstablishConnection();
    }

    public void StartLoadingHospital()
    {
        // One load per component: the coroutine handle is never cleared, so repeated calls from
        // FixedUpdate do nothing.
        if (loadingCoroutine != null)
            return;

        loadingCoroutine = StartCoroutine(HospitalLoadingRoutine());
    }

    private IEnumerator HospitalLoadingRoutine()
    {
        CrashManager.LogCrashlytics("Hospital (game scene) loading routine started....");
        LoginController.IsGameLoadInProgress = true;
        AsyncOperation loading = SceneController.LoadHospitalSceneFromLogin();

        while (!loading.isDone)
        {
            yield return new WaitForSeconds(1f);
        }
    }

    private bool IsInfoDialogShown()
    {
        return GenericAdvisorDialog.Instance.IsVisible();
    }

    private void UpdateLoadingText()
    {
        // Runs every fixed step until the language is loaded; the flag is set only when
        // LoadingText exists.
        if (!LocalizationManager.IsLanguageLoaded())
            return;

        if (LoadingText != null)
        {
            string text = LocalizationManager.GetText("SYSTEM_LOADING_TEXT");
            LoadingText.text = text;
            LoadingText.gameObject.SetActive(true);

            loadingTextLocalized = true;
        }

        if (ContactUsText != null)
        {
            string text = LocalizationManager.GetText("SYSTEM_CONTACT_US_TEXT");
            string final = string.Format(text, UIUtil.GetColoredText(Constants.HexColorLightGreen, "support@studio.example"));
            ContactUsText.text = final;
        }
    }

    private void ChangeSpinnerColor(Color color)
    {
        if (LoaderSpinner != null)
        {
            LoaderSpinner.color = color;
        }
    }
}
