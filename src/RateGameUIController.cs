/*
 * Runs the rate-the-game prompt as a lazily created singleton. TryShowDialog checks level,
 * tutorial state, saved flags and a stored next-show timestamp, then asks whether the player
 * enjoys the game. Yes leads to the rate dialog; no opens the feedback dialog and sets the hid
 * flag that blocks later prompts. Rating marks the game as rated and opens the store page, and the
 * in-memory PlayerSentToRate flag lets AppRegainedFocus grant a one-time premium reward when the
 * app comes back. Choosing maybe later clears the hid flag and pushes the next-show time forward.
 */
using UnityEngine;
using System;
using DoozyUI;

public class RateGameUIController {

    private static RateGameUIController instance = null;
	public static RateGameUIController Instance {
		get {
            if (instance == null) {
                instance = new RateGameUIController();
            }
            return instance;
        }
	}

    /// <summary>
    /// A static field that lives only in memory; it links the trip to the store with the reward
    /// given on return.
    /// </summary>
    public static bool PlayerSentToRate;

    public bool TryShowDialog() {
        if(!ShouldShowDialog()) {
            return false;
        }
        ShowFirstDialog();
        return true;
    }

    public bool ShouldShowDialog() {

        // Editor skip mode turns the prompt off entirely.
        if(HossimSettings.EditorSkipEnabled) {
            return false;
        }
        //don't show it during the first session where the player is presumably learning the basics and
        //most of the possibly annoying structured tips too
        if(PlayerProfile.CurrentPlayer.Level < 8 || TutorialManager.Instance.IsGuidedTutorialActive) {
            return false;
        }
        // Set when the player says no to the first question.
        if(PlayerPrefsManager.GetHasPlayerHidRatingDialog()) {
            return false;
        }
        if(PlayerPrefsManager.GetHasPlayerRatedGame()) {
            return false;
        }
        // A stored next-show time that is still in the future holds the prompt back.
        if(!HasNextDialogTimerExpired()) {
            return false;
        }
        return true;
    }

   
    private void ShowFirstDialog() {
        Action avoidYesAction = () => {
            ShowRateUsDialog();
        };
        Action avoidNoAction = () => {
            PlayerRefusedFirstDialog();
        };

        string text = LocalizationManager.GetText("RATEUS_QUESTION_ENJOYING_NAME");
        string description = LocalizationManager.GetText("RATEUS_QUESTION_ENJOYING_DESC");
        string yesText = LocalizationManager.GetText("RATEUS_BUTTON_YES_TEXT");
        string noText = LocalizationManager.GetText("RATEUS_BUTTON_NO_TEXT");

        GenericOptionDialog.ShowDialog(text, description, avoidYesAction, avoidNoAction, false, yesText, noText);
    }

    private void PlayerRefusedFirstDialog() {
        UISingleton<GenericOptionDialog>.Instance.ToggleVisibility(false);
        UIController.Instance.FeedbackDialog.ToggleVisibility(true);
        PlayerPrefsManager.SetHasPlayerHidRatingDialog(true);
    }

    private void ShowRateUsDialog() {
        Action yesAction = () => {
            SendPlayerToRate();
        };
        Action cancelAction = () => {
            PlayerHidRatingDialog();
        };

        string text = LocalizationManager.GetText("RATEUS_QUESTION_RATEUS_NAME");
        string description = LocalizationManager.GetText("RATEUS_QUESTION_RATEUS_DESC");
        string yesText = LocalizationManager.GetText("CONFIRMATION_OK");
        string noText = LocalizationManager.GetText("RATEUS_BUTTON_MAYBELATER_TEXT");

        GenericOptionDialog.ShowDialog(text, description, yesAction, cancelAction, true, yesText, noText);
    }

    private void PlayerHidRatingDialog() {
        // Clearing the hid flag keeps the player eligible; the new next-show time is what delays
        // the prompt until it passes.
        PlayerPrefsManager.SetHasPlayerHidRatingDialog(false);
        ResetNextDialogTimer();
    }



    public void SendPlayerToRate() {
        // The reward flag is raised only on the first rating, so later presses from settings
        // reopen the store without another reward.
        if(!PlayerPrefsManager.GetHasPlayerRatedGame()) {
            PlayerSentToRate = true;
        }
        PlayerPrefsManager.SetHasPlayerRatedGame(true);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.draritor.dreamhospital");
    }

    public void AppRegainedFocus() {
        if(PlayerSentToRate) {
            PlayerReturnedFromRating();
        }
    }

    private void PlayerReturnedFromRating() {

        Vector3 centerPos = CameraManager.Instance.GetScreenCenter();
        // Granted together with a matching diamond particle burst at the screen center.
        int premiumMoneyReward = 2;
        VFXManager.Instance.CreateClaimParticles(centerPos, ClaimVFXType.Diamond, premiumMoneyReward);
        PlayerProfile.CurrentPlayer.ReceivePremiumMoney(premiumMoneyReward);

        string thanksText = LocalizationManager.GetText("RATEUS_THANKYOU_TEXT");
        string closeText = LocalizationManager.GetText("RATEUS_BUTTON_CLOSE_TEXT");

        GenericAdvisorDialog.Instance.ShowDialog(thanksText, closeText, null, SpeechNodeSpriteType.Happy, null, true);

        // Cleared last, so the reward is given once per trip to the store.
        PlayerSentToRate = false;
    }


    public bool HasNextDialogTimerExpired() {
        long savedTimestamp = PlayerPrefsManager.GetRatingDialogNextShowTime();
        DateTime futureTime = TimeManager.UnixTimeStampToDateTime(savedTimestamp);
        double secondsLeft = TimeManager.GetSecondsUntil(futureTime);
        // Zero or negative seconds left means the saved time has passed.
        return secondsLeft <= 0;
    }

    private void ResetNextDialogTimer() {
        DateTime futureDate = TimeManager.GetFutureDateTime(172800);
        long timestamp = TimeManager.DateTimeToUnixTimeStamp(futureDate);
        PlayerPrefsManager.SetRatingDialogNextShownTime(timestamp);
    }


    
}
