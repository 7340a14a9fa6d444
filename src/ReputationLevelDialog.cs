/*
 * Shows the player's reputation standing. It draws a bar for progress between the current and next
 * level thresholds, both level names, the patient needs expected at the current level, and
 * progress toward the happy-patients gift with its claim button. Refresh does nothing while
 * GameLoopController.ShouldRunUpdate returns false. Showing goes through OnShow, which hides the
 * main buttons, refreshes, and opens the reputation info dialog once, outside the guided tutorial.
 * ToggleVisibility(false) does not call OnHide, which restores the main buttons.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ReputationLevelDialog : UISingleton<ReputationLevelDialog>
{
    private static readonly string[] DoozyUIElements = new string[]
    {
        "player_rep_level_details_dialog",
        "player_rep_level_black_mask"
    };
    #region EDITOR

    public TextMeshProUGUI CurrentLevelName;
    public TextMeshProUGUI NextLevelName;

    public TextMeshProUGUI HappyPatientsForRewardHeadline;

    public GameObject RepExpectationsParent;

    /// <summary>
    /// A fixed pool collected once in Init from the children of RepExpectationsParent, in hierarchy
    /// order.
    /// </summary>
    private List<PatientNeedCard> ReputationExpectations;

    public GameObject DailyRewardPanel;

    public LoaderBar CurrentReputationBar;

    public GrayoutPanel ClaimHappyPatientsGiftBtn;

    #endregion


    #region Init

    protected override void Init()
    {
        // Base initialization runs before the expectation cards are collected.
        base.Init();

        ReputationExpectations = new List<PatientNeedCard>();
        ReputationExpectations.AddRange(RepExpectationsParent.GetComponentsInChildren<PatientNeedCard>());
    }
    #endregion

    #region Methods

    public void Refresh()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        RefreshReputationBar();
        RefreshLevelNames();
        RefreshPatientExpectations();
        RefreshHappyPatientsText();
    }

    public void RefreshReputationBar()
    {
        int currentReputation
            = PlayerProfile.CurrentPlayer.Reputation;
        PlayerReputationLevel currentLevel
            = PlayerReputationManager.GetPlayerReputationLevel(currentReputation);

        PlayerReputationLevel nextLevel
            = PlayerReputationManager.GetPlayerNextReputationLevel(currentReputation);

        string reputationText
            = currentReputation + "/" + nextLevel.RequiredReputation;

        // The fill is progress within the current band. With the current level at 100, the next at
        // 200 and reputation at 150, it is (150-100)/(200-100) = 0.5.
        float currentFill
            = (float)(currentReputation - currentLevel.RequiredReputation) / (float)(nextLevel.RequiredReputation - currentLevel.RequiredReputation);

        if (CurrentReputationBar != null)
        {
            CurrentReputationBar.ChangeBarFill(currentFill);
            CurrentReputationBar.ChangeText(reputationText);
        }
    }

    private void RefreshLevelNames()
    {
        int currentReputation
            = PlayerProfile.CurrentPlayer.Reputation;
        PlayerReputationLevel currentLevel
            = PlayerReputationManager.GetPlayerReputationLevel(currentReputation);

        PlayerReputationLevel nextLevel
            = PlayerReputationManager.GetPlayerNextReputationLevel(currentReputation);

        if (CurrentLevelName != null)
        {
            string currentLevelNameText
                = UIUtil.GetColoredText(Constants.HexColorLightGreen, currentLevel.Name);
            CurrentLevelName.text
                = LocalizationManager.GetText("GENERIC_YOURLEVEL_TEXT") + " " + currentLevelNameText;
        }
        if (NextLevelName != null)
        {
            string nextLevelNameText
                = UIUtil.GetColoredText(Constants.HexColorLightGreen, nextLevel.Name);
            NextLevelName.text
                = LocalizationManager.GetText("GENERIC_NEXTLEVEL_TEXT") + " " + nextLevelNameText;
        }
    }

    private void RefreshPatientExpectations()
    {
        if (ReputationExpectations == null)
        {
            return;
        }

        int index = 0;
        PlayerReputationLevel repLevel = PlayerReputationManager.GetPlayerReputationLevel(PlayerProfile.CurrentPlayer.Reputation);

        Sprite icon = null;
        string qualityLevelName = string.Empty;
        if (repLevel != null)
        {
            // Need types are visited in enum order. A need gets a card only if its level resolves
            // and it counts as expected at this level.
            var needTypes = EnumUtil.GetValues<PatientNeedType>();
            foreach (var need in needTypes)
            {
                int expectedQuality = repLevel.GetExpectedNeedQuality(need);
                PatientNeedManager.PatientNeedLevel reqLevel
                    = PatientNeedManager.GetNeedManagerForNeed(need).GetNeedLevelFromIntCode(expectedQuality);

                if (reqLevel == null)
                {
                    continue;
                }

                if (!PatientNeedManager.GetNeedManagerForNeed(need).IsNeedExpected(expectedQuality))
                {
                    continue;
                }

                icon = PatientNeedManager.GetNeedIcon(need);
                qualityLevelName = reqLevel.GetName();

                // Once the pool is used up, further expected needs are not shown.
                if (index < ReputationExpectations.Count)
                {
                    ReputationExpectations[index].Init(need, expectedQuality);
                    index++;
                }
            } 
        }


        // Cards left over after the expected needs are hidden.
        for (; index < ReputationExpectations.Count; index++)
        {
            if (ReputationExpectations[index] != null)
            {
                ReputationExpectations[index].gameObject.SetActive(false);
            }
        }
    }

    public void RefreshHappyPatientsText()
    {
        if (HappyPatientsForRewardHeadline == null)
        {
            return;
        }

        int currentHappyPatients
            = GiftManager.Instance.HappilyCuredPatients;
        int requiredPatients
            = GiftManager.GetRequiredHappyPatientsForGift(PlayerProfile.CurrentPlayer.Level);

        string progressText
            = UIUtil.GetColoredText(Constants.HexColorLightGreen,
                                    string.Format(" {0} / {1}", currentHappyPatients, requiredPatients));

        HappyPatientsForRewardHeadline.text
            = LocalizationManager.GetText("UI_PLAYERREP_HAPPYFORREWARD_HEADLINE") + progressText;

        // The claim button is refreshed together with the text, so every text update also updates
        // the button.
        RefreshHappyPatientsClaimButton();
    }

    private void RefreshHappyPatientsClaimButton()
    {
        bool canClaim
            = GiftManager.Instance.CanClaimHappyPatientsGift();

        if (ClaimHappyPatientsGiftBtn != null)
        {
            // The button is grayed out while no gift can be claimed.
            ClaimHappyPatientsGiftBtn.ToggleGray(!canClaim);
        }
    }

    public void ClaimHappyPatientsRewardClick()
    {
        GiftManager.Instance.ClaimHappyPatientsGift();
        // After claiming, the count and the button state are redrawn.
        RefreshHappyPatientsText();
    }

    #endregion

    #region OnClicks

    public void ClaimDailyStreakClick()
    {
        // This dialog hides before the daily streak panel opens.
        ToggleVisibility(false);

        UIController.Instance.DailyStreakUIPanel.ToggleVisibility(true);
    }

    public void ToggleVisibility(bool show)
    {
        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show, false);
        }
        if (show)
        {
            OnShow();
        }
    }

    public void OnShow()
    {
        UIController.Instance.ToggleMainLeftRightButtons(false);
        Refresh();

        // The info dialog shows at most once because the flag is saved right after showing it.
        // While the guided tutorial is active it is skipped without setting the flag, so it
        // appears on a later show.
        if (!PlayerPrefsManager.GetIsInfoDialogShown(PlayerPrefsManager.RepInfoDialogShownKey) && !TutorialManager.Instance.IsGuidedTutorialActive)
        {
            GenericAdvisorDialog.Instance.ShowReputationInfoDialog();
            PlayerPrefsManager.SetIsInfoDialogShown(PlayerPrefsManager.RepInfoDialogShownKey, true);
        }
    }

    public void OnHide()
    {
        // Restores the main left/right buttons that OnShow hid.
        UIController.Instance.ToggleMainLeftRightButtons(true);
    }

    #endregion
}
