/*
 * One row of the quest list. Refresh stores the quest, fills the reward panel and the first goal's
 * title, and decides whether to show an info button. It also switches between the claim button,
 * the progress text and the completed label. The claim button's handler completes the quest and
 * notifies the quest UI.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestListItem : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView {

    [SerializeField] public RewardsPanel rewards;

    [SerializeField] private Button completeQuestButton;
    [SerializeField] private TextMeshProUGUI questCompletedLabel;
    [SerializeField] private TextMeshProUGUI questGoalTitle;
    [SerializeField] private TextMeshProUGUI questGoalProgress;

    [SerializeField] private Button InfoButton;

    private Quest quest;

    private void Awake() {
        if (InfoButton != null) {
            // The handler reads the quest field when clicked, so it opens info for whichever quest
            // the recycled row shows at that moment.
            InfoButton.onClick.AddListener(() => {
                UIController.Instance.QuestUIController.OnQuestInfoButtonClick(quest);
            });
        }
    }

    public void Refresh(Quest quest) {
        this.quest = quest;

        RefreshRewards(this.quest);

        RefreshGoalTitle(this.quest);

        //Show an info button to show a generic reward popup for quests that don't have an associated popup
        RefreshInfoButton(this.quest);

        // Completion comes from QuestManager, while the claimable state comes from the quest
        // itself; both feed the display switch below.
        bool isQuestCompleted = QuestManager.IsQuestCompleted(this.quest);

        ToggleQuestCompletedDisplay(isQuestCompleted, quest.CanComplete());

        if (!isQuestCompleted) {
            UpdateQuestProgress(this.quest);
        }
    }

    void RefreshRewards(Quest quest) {
        if (quest == null || this.rewards == null)
            return;

        rewards.RefreshRewardDisplay(quest.Rewards);
    }

    void RefreshGoalTitle(Quest quest) {
        // Only the first goal supplies the title; later goals are not shown by this row.
        var goal = quest.QuestGoals[0];
        if (goal == null)
            return;

        var text = goal.GetGoalTitle();

        if (questGoalTitle != null) {
            questGoalTitle.text = text;
        }
    }

    void RefreshCompleteQuestButtonText(Quest quest) {
        string claimText = LocalizationManager.GetText("UI_QUESTS_BUTTONCLAIMREWARDS_TEXT");
    }

    /// <summary>
    /// One state shows at a time: a completed quest shows the label; an unfinished but claimable
    /// quest shows the claim button; otherwise the progress text shows. For example, questComplete
    /// false and canComplete true shows only the button.
    /// </summary>
    void ToggleQuestCompletedDisplay(bool questComplete, bool canComplete) {

        if (completeQuestButton != null) {
            //Disable claim button in addition to the questComplete check in case quest completion is delegated to ad view or something else
            completeQuestButton.gameObject.SetActive(!questComplete && canComplete);
        }

        if (questGoalProgress != null) {
            questGoalProgress.gameObject.SetActive(!questComplete && !canComplete);
        }

        if (questCompletedLabel != null) {
            questCompletedLabel.gameObject.SetActive(questComplete);
        }
    }

    void UpdateQuestProgress(Quest quest) {
        if (quest == null)
            return;

        var goal = quest.QuestGoals[0];
        if (goal == null) return;

        var text = goal.GetGoalProgressString();

        if (questGoalProgress != null) {
            questGoalProgress.text = text;
        }
    }

    void RefreshInfoButton(Quest quest) {
        if (quest == null) {
            return;
        }

        var dailyQuestsChainTypeCategory = QuestChainCategory.GetQuestChains(QuestChainCategoryType.Daily);
        var achievementsQuestChainTypeCategory = QuestChainCategory.GetQuestChains(QuestChainCategoryType.Achievements);

        var inDailyQuestsCategory = dailyQuestsChainTypeCategory.Contains(quest.ChainType);
        var inAchievementsQuestsCategory = achievementsQuestChainTypeCategory.Contains(quest.ChainType);

        if (InfoButton != null) {
            // Shown only for quests outside the daily and achievement categories that have a
            // non-empty description.
            var show = !inDailyQuestsCategory &&
                       !inAchievementsQuestsCategory &&
                       quest.Description != null && quest.Description.Length > 0;

            InfoButton.gameObject.SetActive(show);
        }
    }

    public void CompleteQuestButtonClicked() {
        if (quest == null) {
            return;
        }

        // Nothing happens unless the quest can still be completed at click time; after completing
        // it, the quest UI controller is notified.
        if (quest.CanComplete()) {
            quest.CompleteQuest();
            UIController.Instance.QuestUIController.QuestCompleted();
        }
    }
}
