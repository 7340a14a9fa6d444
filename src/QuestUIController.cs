/*
 * Drives the quest panel: a tabbed quest list for the Tutorial, Daily and Event categories, a
 * countdown for daily quests, a claim button for the daily challenge reward, and a notification
 * icon shown while the panel is closed. OnShow picks the starting tab and calls Refresh, which
 * stores the category so later refreshes reuse it. While the panel is hidden, FixedUpdate only
 * polls active quests for the icon. While it is visible, FixedUpdate only updates the daily timer.
 * QuestCompleted, NewDailyQuest and NewTutorialQuest re-run Refresh for the stored category, and
 * the last two do so only while the panel is visible and on the matching tab.
 */
using System;
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls behaviour of quest complete panel and quest list.
/// </summary>
public class QuestUIController : MonoBehaviour
{
    // attach
    public GameObject QuestsContentPanel;   // quest list panel shown by default

    public QuestListController QuestList;   // list of quests
    public TextMeshProUGUI DailyQuestRemainingTime;
    public GameObject DailyQuestTimerPanel;

    /// <summary>
    /// Shown only on the Daily tab; RefreshDailyChallengeElements toggles it and fills it with the
    /// current daily challenge rewards.
    /// </summary>
    public RewardsPanel DailyChallengeRewards;
    public GrayoutPanel DailyChallengeClaimButtonGrayout;

    public GameObject NoQuestsPanel;

    /// <summary>
    /// Shown while the panel is closed if any active quest can be completed; it is rechecked every
    /// IconTimerInterval seconds instead of every step.
    /// </summary>
    public DoozyUI.UIElement QuestNotificationIcon;
    private float iconUpdateTimer = 0.0f;
    private const float IconTimerInterval = 2.0f;

    /// <summary>
    /// DoozyUI element names that ToggleVisibility shows or hides together with the panel.
    /// </summary>
    private static readonly string[] DoozyUIElements = new string[]
    {
        "quest_panel",
        "quest_black_bg"
    };

    /// <summary>
    /// Shown all at once by ShowQuestCompletePopup, and hidden with animation on every
    /// ToggleVisibility call, whichever way the flag goes.
    /// </summary>
    public UIElement[] QuestCompleteElements;
    public TabButtonGroupController QuestCategoryTabs;
    public RectTransform AdvisorPopupPosition;

    /// <summary>
    /// Set only by OnShow and OnHide; it decides whether FixedUpdate polls the icon or runs the
    /// timer, and whether new-quest notifications trigger a refresh.
    /// </summary>
    private bool isVisible = false;
    private bool playerGotNewQuest = false;

    /// <summary>
    /// Last category passed to Refresh, so QuestCompleted and the timer logic keep working on the
    /// tab the player is looking at.
    /// </summary>
    private QuestChainCategoryType currentCategory;


    /// <summary>
    /// Rebuilds the list for the category, shows the empty-state panel when the list has no
    /// entries, shows the daily challenge block only for Daily, and re-enables the content panel
    /// that OnEventsButtonClick hides.
    /// </summary>
    public void Refresh( QuestChainCategoryType category )
    {
        currentCategory = category;

        if (QuestList != null)
        {
            QuestList.Refresh(category);
        }

        bool noQuests = QuestList == null || QuestList.GetDataCount() == 0;
        if (NoQuestsPanel != null)
        {
            NoQuestsPanel.SetActive(noQuests);
        }

        RefreshDailyChallengeElements(category == QuestChainCategoryType.Daily);
        ToggleQuestContentPanel(true);
    }

    /// <summary>
    /// The city events panel is hidden so the quest list shown by Refresh is not covered by it.
    /// </summary>
    public void OnCategoryButtonClick(QuestChainCategoryType category)
    {
        Refresh(category);
        UIController.Instance.CityEventsPanel.ToggleVisibility(false);
    }

    public void OnQuestInfoButtonClick(Quest quest)
    {
        if (quest != null)
        {
            // show advisor popup with quest text
            UIPopup.Instance.ShowPopup(AdvisorPopupPosition, quest.Description, PopupDirection.Right, 350f);
        }
    }

    public void OnEventsButtonClick()
    {
        // Hides only the quest list content; Refresh brings it back on the next category click.
        ToggleQuestContentPanel(false);
    }

    private void ToggleQuestContentPanel(bool show)
    {
        // enable/disable quests panel, hiding/showing it
        if (QuestsContentPanel != null)
        {
            // Skips SetActive when the state already matches, so repeated refreshes do not toggle
            // the object again.
            if (QuestsContentPanel.activeSelf != show)
            {
                QuestsContentPanel.SetActive(show);
            }
        }
    }


    public void FixedUpdate()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        // update only when active
        if (isVisible == false)
        {
            // While hidden, the remaining work is the icon cooldown, so the step time is passed on
            // and the timer below is skipped.
            UpdateQuestNotificationIcon(Time.deltaTime);
            return;
        }

        if (currentCategory == QuestChainCategoryType.Daily)
        {
            UpdateRemainingDailyQuestTime();
        }
        else
        {
            // On any tab other than Daily, the countdown panel is kept off every step.
            DailyQuestTimerPanel.gameObject.SetActive(false);
        }
    }

    private void UpdateRemainingDailyQuestTime()
    {
        string timeRemainingString = string.Empty;
        bool showPanel = false;

        // A null timer means there is no daily quest countdown, so the panel stays hidden and the
        // text is cleared to an empty string.
        TimeObject questTimer = QuestManager.DailyQuestTimer;
        if (questTimer == null)
        {
            if (DailyQuestTimerPanel != null)
            {
                DailyQuestTimerPanel.gameObject.SetActive(false);
            }
        }
        else
        {
            showPanel = true;
            // The remaining time is reformatted every fixed step, so the label
            // follows the timer without any extra callbacks.
            timeRemainingString = StringUtil.GetTimeString(questTimer.TimeRemaining, true);
        }

        if (DailyQuestTimerPanel != null)
        {
            DailyQuestTimerPanel.gameObject.SetActive(showPanel);
        }

        if (DailyQuestRemainingTime != null)
        {
            DailyQuestRemainingTime.text = timeRemainingString;
        }
    }

    /// <summary>
    /// The cooldown starts at 0, so the first hidden step checks right away. Example: with a 0.02 s
    /// step, the timer is reset to 2.0 and the next check happens after about 100 steps.
    /// </summary>
    private void UpdateQuestNotificationIcon(float deltaTime)
    {
        iconUpdateTimer -= deltaTime;
        if (iconUpdateTimer >= 0)
        {
            // do nothing, cooldown
            return;
        }

        bool showIcon = false;
        // Stops at the first quest that can be completed, because one is enough to show the icon;
        // null entries are skipped.
        for (int i = 0; i < QuestManager.ActiveQuests.Count; ++i)
        {
            Quest quest = QuestManager.ActiveQuests[i];
            if (quest == null)
            {
                continue;
            }

            if (quest.CanComplete())
            {
                showIcon = true;
                break;
            }
        }

        UIUtil.ShowHideUiElement(QuestNotificationIcon, showIcon);
        iconUpdateTimer = IconTimerInterval;
    }

    /// <summary>
    /// The sound and popup come first, then Refresh reloads the current tab so the completed
    /// quest's list state is redrawn.
    /// </summary>
    public void QuestCompleted()
    {
        PlayRandomQuestCompleteSound();

        ShowQuestCompletePopup();

        // trigger refresh
        Refresh(currentCategory);
    }

    public void ShowQuestCompletePopup()
    {
        if (QuestCompleteElements == null)
        {
            return;
        }

        // Every element in the array is shown; ToggleVisibility is what hides them again.
        for (int i = 0; i < QuestCompleteElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(QuestCompleteElements[i], true);
        }
    }

    private void PlayRandomQuestCompleteSound()
    {
        AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.QuestCompletedChoir);
    }

    /// <summary>
    /// Runs after the quest-complete popup closes, giving the rate-game dialog a chance to appear
    /// at that moment.
    /// </summary>
    public void QuestCompletePopupHidden()
    {
        RateGameUIController.Instance.TryShowDialog();
    }

    public void NewDailyQuest()
    {
        // While hidden there is nothing to redraw; OnShow rebuilds everything through
        // RefreshOnShow anyway.
        if (isVisible == false)
        {
            return;
        }

        // for now, just refresh the Quest UI if we are in the Daily tab
        if (currentCategory == QuestChainCategoryType.Daily)
        {
            Refresh(currentCategory);
        }
    }

    public void NewTutorialQuest()
    {
        // Same rule as NewDailyQuest, but for the Tutorial tab.
        if (isVisible == false)
        {
            return;
        }

        // for now, just refresh the Quest UI if we are in the Tutorial tab
        if (currentCategory == QuestChainCategoryType.Tutorial)
        {
            Refresh(currentCategory);
        }
    }

    //------------------------
    // Daily Challenge

    private void RefreshDailyChallengeElements(bool showElements)
    {
        // The rewards block is turned off for every tab except Daily; its contents and the claim
        // button are refreshed only when it is shown.
        if (showElements == false)
        {
            if (DailyChallengeRewards != null)
            {
                DailyChallengeRewards.gameObject.SetActive(false);
            }
            return;
        }

        if (DailyChallengeRewards != null)
        {
            DailyChallengeRewards.gameObject.SetActive(true);
        }
        RefreshDailyChallengeRewards();
        RefreshDailyChallengeClaimButton();
    }

    private void RefreshDailyChallengeRewards()
    {
        if (DailyChallengeRewards != null)
        {
            DailyChallengeRewards.RefreshRewardDisplay(QuestManager.DailyChallengeRewards);
        }
    }

    private void RefreshDailyChallengeClaimButton()
    {
        if (DailyChallengeClaimButtonGrayout != null)
        {
            // The claim is allowed only when every daily quest is done and the reward has not been
            // claimed yet; otherwise the button is grayed out.
            bool canClaim = (QuestManager.AreAllDailyQuestsCompleted() == true && QuestManager.DailyChallengeClaimed == false);
            DailyChallengeClaimButtonGrayout.ToggleGray(!canClaim);
        }
    }

    public void OnDailyChallengeClaimClick()
    {
        // The same condition is checked again here, so clicking a grayed button does nothing and
        // the reward cannot be granted twice.
        bool canClaim = (QuestManager.AreAllDailyQuestsCompleted() == true && QuestManager.DailyChallengeClaimed == false);
        if (canClaim == false)
        {
            return;
        }

        // grant rewards - already takes into account the mult, so just fire the rewards
        QuestManager.DailyChallengeRewards.GrantRewards();

        // create visuals
        QuestManager.DailyChallengeRewards.CreateRewardParticles(null);

        // Marked as claimed before the refresh, so the redraw below grays the button right away.
        QuestManager.DailyChallengeClaimed = true;
        RefreshDailyChallengeElements(true);
    }

    //------------------------
    // Visibility
    public void ToggleVisibility(bool show)
    {
        // quest panel popups...
        if (QuestCompleteElements != null)
        {
            // Any open quest-complete popups are hidden with animation whether the panel is
            // opening or closing.
            for (int i = 0; i < QuestCompleteElements.Length; i++)
            {
                UIUtil.ShowHideUiElement(QuestCompleteElements[i], false, instant: false);
            }
        }

        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show);
        }

        // The main left and right buttons are hidden while the quest panel is open and shown again
        // when it closes.
        UIController.Instance.ToggleMainLeftRightButtons(!show);
    }

    public void OnHide()
    {
        isVisible = false;

        // The notification icon is hidden when the panel closes; FixedUpdate then decides within
        // its next check whether it should reappear.
        UIUtil.ShowHideUiElement(QuestNotificationIcon, false, instant: false);
    }

    public void OnShow()
    {
        // Opening the panel clears this flag and enables the per-step timer updates.
        playerGotNewQuest = false;
        isVisible = true;

        RefreshOnShow();
    }

    private void RefreshOnShow()
    {
        // The tabs are refreshed first so the enable and click calls below act on up-to-date
        // buttons.
        QuestCategoryTabs.Refresh();

        // determine which tabs to activate
        bool showTutorial = false;

        // Chain types that belong to the Tutorial category, used to tell whether the player still
        // has a tutorial quest.
        HashSet<QuestChainType> tutorialQuests = QuestChainCategory.GetQuestChains(QuestChainCategoryType.Tutorial);

        // check what quest the player has currently
        for (int i = 0; i < QuestManager.ActiveQuests.Count; i++)
        {
            // If any active quest's chain is in the tutorial set, the panel opens on Tutorial.
            // Otherwise the Tutorial tab is disabled and the panel opens on Daily.
            if (tutorialQuests.Contains(QuestManager.ActiveQuests[i].ChainType))
            {
                showTutorial = true;
                break;
            }
        }

        if (showTutorial)
        {
            // player has current tutorial quest, start there
            Refresh(QuestChainCategoryType.Tutorial);
            // Refresh runs before the tab is clicked, so the list already holds tutorial quests
            // when the tab becomes selected.
            QuestCategoryTabs.ToggleTabButton(QuestListController.QuestCategoryTabs.Tutorial, show: true);
            QuestCategoryTabs.TabButtonClicked(QuestListController.QuestCategoryTabs.Tutorial);
        }
        else
        {
            // tutorial no longer exists, start at daily
            Refresh(QuestChainCategoryType.Daily);
            QuestCategoryTabs.ToggleTabButton(QuestListController.QuestCategoryTabs.Tutorial, show: false);
            QuestCategoryTabs.TabButtonClicked(QuestListController.QuestCategoryTabs.Daily);
        }

        // The Event tab is enabled only while a city event is running.
        bool hasEvents = (CityEventManager.CurrentEvent != null);
        QuestCategoryTabs.ToggleTabButton(QuestListController.QuestCategoryTabs.Event, hasEvents);
    }
}
