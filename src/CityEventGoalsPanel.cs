/*
 * Redraws the goals page from a CityEvent and keeps that event so FixedUpdate can count its time
 * down each fixed step. The score, the registration state and the entry fee come from
 * CityEventManager, not from the event. Illness goals become cards kept in a pool that is reused
 * and only grows across refreshes, while item goals are written as lines of one text.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The goals page of the city event panel: the event's title, description and time left, the
/// player's event score and the next score tier, and the goals (patients to cure, each card with
/// the score it gives; items to give). Before the player takes part it shows the entry fee and the
/// register button, which pays the fee and asks to register the player.
/// </summary>
public class CityEventGoalsPanel : MonoBehaviour
{
    public TextMeshProUGUI EventTitleText;
    public TextMeshProUGUI EventDescriptionText;
    public TextMeshProUGUI RemainingTimeText;
    public TextMeshProUGUI ScoreText;
    public TextMeshProUGUI ItemGoalsText;

    public GameObject RegisterPanel;
    public TextMeshProUGUI EntryFeeText;

    public CityEventIllnessListItem GoalItemPrefab;
    public Transform GoalsParent;

    private readonly List<CityEventIllnessListItem> goalItems = new List<CityEventIllnessListItem>();
    private CityEvent shownEvent;

    private void FixedUpdate()
    {
        if (shownEvent != null && RemainingTimeText != null && shownEvent.EventTimer != null)
        {
            RemainingTimeText.text = StringUtil.GetTimeString(shownEvent.EventTimer.TimeRemaining, false);
        }
    }

    public void Refresh(CityEvent cityEvent)
    {
        // Kept even when null, which stops the countdown in FixedUpdate.
        shownEvent = cityEvent;
        if (cityEvent == null)
        {
            return;
        }

        if (EventTitleText != null)
        {
            EventTitleText.text = cityEvent.Title;
        }
        if (EventDescriptionText != null)
        {
            EventDescriptionText.text = cityEvent.Description;
        }
        RefreshScore(cityEvent);
        RefreshRegistration();
        RefreshGoals(cityEvent);
    }

    private void RefreshScore(CityEvent cityEvent)
    {
        if (ScoreText == null)
        {
            return;
        }

        int score = CityEventManager.CurrentEventScore;
        string text = score.ToString();
        // Shows the target of the first tier in list order that is above the score; with tiers
        // 100, 250 and 500 and a score of 180 this reads "180 / 250", and a score at or above
        // every target is shown alone.
        for (int i = 0; i < cityEvent.GoalTiers.Count; i++)
        {
            if (cityEvent.GoalTiers[i].Target > score)
            {
                text += " / " + cityEvent.GoalTiers[i].Target;
                break;
            }
        }
        ScoreText.text = text;
    }

    private void RefreshRegistration()
    {
        bool canRegister = !CityEventManager.IsParticipatingInEvent && CityEventManager.CanRegisterForEvent;
        if (RegisterPanel != null)
        {
            RegisterPanel.SetActive(canRegister);
        }
        if (EntryFeeText != null)
        {
            EntryFeeText.text = UIUtil.GetMoneyBasedColoredText(CityEventManager.EntryFee, Currency.Normal);
        }
    }

    private void RefreshGoals(CityEvent cityEvent)
    {
        int index = 0;
        string itemGoals = string.Empty;
        for (int i = 0; i < cityEvent.Goals.Count; i++)
        {
            CityEventGoal goal = cityEvent.Goals[i];
            // A goal with a target illness is drawn as a card even if it also names an item; it is
            // listed as an item goal only when its illness is None.
            if (goal.TargetIllness != IllnessType.None)
            {
                if (index >= goalItems.Count)
                {
                    goalItems.Add(Instantiate(GoalItemPrefab, GoalsParent, false));
                }
                goalItems[index].Refresh(new IllnessListData(goal.TargetIllness));
                goalItems[index].ToggleVisibility(true);
                index++;
            }
            else if (goal.TargetItem != WarehouseItemType.NONE)
            {
                // Each item goal line reads its description, value and times scored, for example
                // "... +5 (x3)".
                itemGoals += string.Format("{0} +{1} (x{2})\n", goal.GetGoalDesc(), goal.GoalValue, goal.TimesScored);
            }
        }

        // Cards left over from an event with more illness goals are hidden, not destroyed.
        for (; index < goalItems.Count; index++)
        {
            goalItems[index].ToggleVisibility(false);
        }

        if (ItemGoalsText != null)
        {
            // Drops the newline after the last item line.
            ItemGoalsText.text = itemGoals.TrimEnd('\n');
        }
    }

    public void RegisterButtonClicked()
    {
        if (CityEventManager.IsParticipatingInEvent || !CityEventManager.CanRegisterForEvent)
        {
            return;
        }

        int fee = CityEventManager.EntryFee;
        // The fee is taken here, before the registration request is sent.
        if (!PlayerProfile.CurrentPlayer.Pay(fee, Currency.Normal))
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("UI_EVENTS_NOT_ENOUGH_MONEY_TEXT"));
            return;
        }

        // A negative amount shows the money going down.
        UIController.Instance.PlayerReceivedMoney(-fee);
        CityEventManager.RequestRegisterAsParticipant();
    }

    public void ToggleVisibility(bool show)
    {
        gameObject.SetActive(show);
    }
}
