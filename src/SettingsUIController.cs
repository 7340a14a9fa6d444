/*
 * Runs the settings screen. Each show refreshes a localized label for each option (music, sound,
 * background noise, tips, account links, player id and version) and grays out the controls that
 * need Play Games while it is disabled. Button handlers flip the matching setting and rewrite only
 * that setting's label, or start account linking, logout, rating and debug actions; several of
 * these close the hospital scene and reload it. The screen itself is three Doozy UI elements that
 * are shown and hidden together by name.
 */
using UnityEngine;
using DoozyUI;
using Facebook.Unity;
using TMPro;

/// <summary>
/// The base class that manages the different settings 
/// such as linking accounts, toggling visibility of chats etc.
/// </summary>
public class SettingsUIController : UISingleton<SettingsUIController> {
    /// <summary>
    /// Names of the Doozy UI elements that make up the screen; ToggleVisibility applies the same
    /// state to each of them.
    /// </summary>
    private static readonly string[] DoozyUIElements = new string[] { "settings_screen", "settings_mask", "settings_ui"};

    public TextMeshProUGUI MusicInfoLabel;
    public TextMeshProUGUI SoundFxInfoLabel;
    public TextMeshProUGUI BackgroundInfoLabel;
    public TextMeshProUGUI TipsEnabledLabel;
    public TextMeshProUGUI FacebookLinkLabel;
    public TextMeshProUGUI GoogleLinkLabel;
    public TextMeshProUGUI PlayerFriendlyIdLabel;
    public TextMeshProUGUI PlayerId;
    public TextMeshProUGUI GameVersionLabel;

    public GrayoutPanel LikeUsGrayout;
    public GrayoutPanel AchievementsGrayout;
    public GrayoutPanel GoogleLinkGrayout;

    public GameObject[] DebugButtons;


    protected override void Init() {
      
        // With no debug buttons assigned, Init returns before reaching OnShow, so the labels are
        // only filled on a later show.
        if (DebugButtons == null) {
            return;
        }
        
        foreach (GameObject button in DebugButtons) {
            // Debug buttons are active only when IsDebug is set.
            button.gameObject.SetActive(HossimSettings.IsDebug);
        }

        OnShow();
    }

    public void UpdateLabels() {
        
        UpdateMusicInfoLabel();
        UpdateSoundInfoLabel();
        UpdateBackgroundNoiseLabel();
        UpdateTipsEnabledLabel();
        UpdateFacebookLinkLabel();
        UpdateGoogleLinkLabel();
        UpdateFriendlyIdLabel();
        UpdateGameVersionLabel();
        UpdateButtonsVisibility();
    }

    private void UpdateButtonsVisibility() {

        if(LikeUsGrayout != null) {       
            // The like-us entry is never grayed.
            bool shown = true;
            LikeUsGrayout.ToggleGray(!shown);
        }
        if(AchievementsGrayout != null) {
            // Achievements and the Google link are grayed while Play Games is disabled.
            bool shown = PlayGamesManager.IsPlayGamesEnabled();
            AchievementsGrayout.ToggleGray(!shown);
        }
        if(GoogleLinkGrayout != null) {
            bool shown = PlayGamesManager.IsPlayGamesEnabled();
            GoogleLinkGrayout.ToggleGray(!shown);
        }
    }

    private void UpdateMusicInfoLabel() {
        if(MusicInfoLabel != null) {
            // The helper takes the on state, so the mute flag is negated; muted music reads as the
            // off text, giving "title: off".
            string muteInfo = GetOptionToggleText(!AudioManager.MusicMuted);
            string text = LocalizationManager.GetText("SETTINGS_UI_MUSIC_TEXT");
            MusicInfoLabel.text = text + ": " + muteInfo;
        }
    }

    private void UpdateFriendlyIdLabel() {
        if(PlayerFriendlyIdLabel != null) {
            string titleText = LocalizationManager.GetText("SETTINGS_UI_PLAYER_ID_TITLE_TEXT"); 
            // Only the title goes here, followed by a colon and a space; the id value is written
            // to its own label below.
            string text = string.Format("{0}: ", titleText);
            PlayerFriendlyIdLabel.text = text;
        }
        if(PlayerId != null) {
            string value = PlayerProfile.CurrentPlayer.FriendlyId;
            PlayerId.text = value;
        }
    }

    private void UpdateGameVersionLabel() {
        if(GameVersionLabel != null) {
            string value = AppUtil.GetGameVersionCode();
            GameVersionLabel.text = value;
        }
    }

    private void UpdateSoundInfoLabel() {
        if(SoundFxInfoLabel != null) {
            string muteInfo = GetOptionToggleText(!AudioManager.SoundFxMuted);
            string text = LocalizationManager.GetText("SETTINGS_UI_SOUND_TEXT");
            SoundFxInfoLabel.text = text + ": " + muteInfo;
        }
    }

    private void UpdateBackgroundNoiseLabel() {
        if(BackgroundInfoLabel != null) {
            string muteInfo = GetOptionToggleText(!AudioManager.BackgroundNoiseMuted);
            string text = LocalizationManager.GetText("SETTINGS_UI_BACKGROUND_MUSIC_TEXT");
            BackgroundInfoLabel.text = text + ": " + muteInfo;
        }
    }

    private void UpdateTipsEnabledLabel() {
        if(TipsEnabledLabel != null) {
            string tipsEnabled = GetOptionToggleText(GeneralTipManager.TipsEnabled);
            string text = LocalizationManager.GetText("SETTINGS_UI_TIPS_TEXT");
            TipsEnabledLabel.text = text + ": " + tipsEnabled;
        }
    }

    private void UpdateFacebookLinkLabel() {

        // The text is looked up even when the label is unassigned; only the assignment is guarded.
        bool isLoggedIn = FacebookManager.IsFacebookLoggedIn();
        string text = string.Empty;

        if(isLoggedIn) {
            text = LocalizationManager.GetText("SETTINGS_UI_FB_CONNECTED_TEXT");
        }
        else {
            text = LocalizationManager.GetText("SETTINGS_UI_FB_NOT_CONNECTED_TEXT");
        }

        if(FacebookLinkLabel != null) {
            FacebookLinkLabel.text = text;
        }
    }

    private void UpdateGoogleLinkLabel() {

        bool isLoggedIn = PlayGamesManager.IsSignedIn();
        string text = string.Empty;

        string key = string.Empty;
        // The key depends on login state and client platform: a signed-in Android client gets the
        // Google connected text, any other signed-in client gets the Game Center one, and
        // signed-out clients get the matching not-connected text.
        if(isLoggedIn) {

            if(AppUtil.GetClientType() == RuntimePlatform.Android) {
                key = "SETTINGS_UI_GOOGLE_CONNECTED_TEXT";
            }
            else {
                key = "SETTINGS_UI_GAMECENTER_CONNECTED_TEXT";
            }
        }
        else {
            if(AppUtil.GetClientType() == RuntimePlatform.Android) {
                key = "SETTINGS_UI_GOOGLE_NOT_CONNECTED_TEXT";
            }
            else {
                key = "SETTINGS_UI_GAMECENTER_NOT_CONNECTED_TEXT";
            }
        }

        text = LocalizationManager.GetText(key);


        if(GoogleLinkLabel != null) {
            GoogleLinkLabel.text = text;
        }
    }

    /// <summary>
    /// Returns the localized on or off word that follows each option title.
    /// </summary>
    private string GetOptionToggleText(bool optionTurnedOn) {
        if(optionTurnedOn) {
            return LocalizationManager.GetText("SYSTEM_OPTION_TURNED_ON");
        }
        return LocalizationManager.GetText("SYSTEM_OPTION_TURNED_OFF");
    }

   

    #region 

    public void SettingsButtonClicked() {
        ToggleVisibility(true);
    }

    public void ToggleSoundButtonClicked() {
   
        // Doozy's sound flag is kept as the inverse of the effects mute; when both read the same,
        // such as sound still on right after muting, Doozy is toggled to match.
        AudioManager.Instance.ToggleSoundFxMute();

        //keep doozy sounfOn and sfx mute in sync
        if(DoozyUI.UIManager.isSoundOn == AudioManager.SoundFxMuted) {
            DoozyUI.UIManager.ToggleSound();
        }

        UpdateSoundInfoLabel();
    }

    public void ToggleMusicButtonClicked() {
        AudioManager.Instance.ToggleMusicMute();
        UpdateMusicInfoLabel();
    }

    public void ToggleBackgroundNoiseButtonClicked() {
        AudioManager.Instance.ToggleBackgroundNoiseMute();
        UpdateBackgroundNoiseLabel();
    }

    public void ToggleTipsButtonClicked() {
        // Flips the static tips flag and refreshes only the tips label.
        GeneralTipManager.TipsEnabled = !GeneralTipManager.TipsEnabled;
        UpdateTipsEnabledLabel();
    }

    public void LogoutButtonClicked() {
        
        // Logout is ignored while visiting another hospital; otherwise the scene closes and
        // reloads.
        if(!GameStateManager.IsVisitingHospital) {
            GameLoopController.Instance.CloseHospitalSceneAndReload();
        }
    }

    public void SimulateTimeButtonClicked(int amount) {
        if (!GameStateManager.IsVisitingHospital) {
            // Debug action: simulates elapsed time by the given amount, then shows the welcome
            // screen.
            KeyInputManager.DebugSimulateTimePassed(amount);
            UIController.Instance.WelcomeUIController.ToggleVisibility(true);
        }
    }

    public void LoadFullHospitalButtonClicked() {

        // Does nothing while a load or save is in progress.
        if (GameStateManager.IsLoadingSavingHospital) {
            return;
        }

        //remove existing beforehand
        Hospital.ClearHospital();

        //get the 'full' Hospital from a json in our Resources folder
        HospitalContainer startingHospital = HospitalContainer.LoadHospitalDataFromString(ResourcesManager.Instance.FullLayoutAsset.text);

        Debug.Log("Loading full layout!");

        // The parsed layout becomes the remembered hospital container in place of the cleared one
        // before StartHospital runs.
        Hospital.RememberHospitalContainer(startingHospital);
        // StartHospital runs first; only afterwards is experience set to the last PlayerLevels
        // entry and the currencies set to fixed amounts.
        GameLoopController.Instance.StartHospital();

        //money and exp
        PlayerProfile.CurrentPlayer.Experience = HossimSettings.PlayerLevels[HossimSettings.PlayerLevels.Length - 1];
        PlayerProfile.CurrentPlayer.Money = 150000;
        PlayerProfile.CurrentPlayer.PremiumMoney = 15000;
        PlayerProfile.CurrentPlayer.Reputation = 6000;

    }

    public void LoadBeautyTestingHospitalButtonClicked() {
    }

    public void LikeUsButtonClicked() {

        Application.OpenURL("fb://page/000000000000000");
        
    }
    public void LinkFacebookButtonClicked() {
        // Acts as a toggle: a logged-out player logs in and links the account to the server, while
        // a logged-in player is logged out and the scene reloads.
        bool isLoggedIn = FacebookManager.IsFacebookLoggedIn();
        if(!isLoggedIn) {
            FacebookManager.LoginAndLinkToServer();
        }
        else {
            
            FacebookManager.LogoutFacebook();
            GameLoopController.Instance.CloseHospitalSceneAndReload(false);
        }
    }

    public void InviteFriendsClicked() {
    }

    public void RateUsButtonClicked() {

        // Goes through the same path as the rate dialog, so a first rating from here also earns
        // the reward when the app regains focus.
        RateGameUIController.Instance.SendPlayerToRate();
    }

    public void ResetHospitalButtonClicked() {        
        GenericOptionDialog.ShowResetHospitalDialog();
    }

    public void TermsOfUseButtonClicked() {
        Application.OpenURL("https://alletrogames.com/privacy.html");
    }

    public void ShowAchievementsUI() {
        PlayGamesManager.ShowAchievementsUI();
    }

    public void LinkGooglePlayGames() {

        // In the editor, a fixed test id is set and the link request is sent directly, skipping
        // sign-in.
        if (UnityEngine.Application.isEditor) {

            PlayGamesManager.TestId = "a_00000000000000000"; 
            ServerCommunicator.Instance.RequestLinkGoogle();
            return;
        }

        bool signedIn = Social.localUser.authenticated;

        if(!signedIn) {
            // One callback sends the link request to the server; the other shows the localized
            // linking-error message.
            PlayGamesManager.SignIn(null, () => {
                ServerCommunicator.Instance.RequestLinkGoogle();
            }, () => {
                UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_ERROR_LINKING_GOOGLE_TEXT"));
            });
        }
        else {
            // A player who is already authenticated is signed out and the scene reloads, as with
            // the Facebook logout.
            PlayGamesManager.SignOut();
            GameLoopController.Instance.CloseHospitalSceneAndReload(false);
        }
    }
    #endregion

    public void ToggleVisibility(bool show) {
        for (int i = 0; i < DoozyUIElements.Length; i++) {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show, false);
        }
    }

    public void OnShow() {
        
        UpdateLabels();
        //without this, we sometimes fail to disengage zoom if we go in here immediately after closing a room
        UIStateManager.DisplayMode = UIDisplayMode.None;
    }
}
