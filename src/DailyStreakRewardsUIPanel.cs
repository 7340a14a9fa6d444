/*
 * One reusable card is kept per streak day, and the panel's texts come from DailyLoginManager.
 * Refresh creates missing cards from the prefab but never destroys any. Cards beyond the current
 * reward count are hidden, so the list can shrink and grow again without being rebuilt. A claim
 * goes through the cards themselves, and every claim is followed by a full Refresh so the cards,
 * counters and claim button match the new state.
 */
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// The daily login streak panel: one card per streak day (collected, joker used, claimable or to
/// come), the current streak day, the jokers left and the days left of the streak. Tapping the
/// claimable card (or the claim button) claims today's reward.
/// </summary>
public class DailyStreakRewardsUIPanel : MonoBehaviour
{
    public StreakRewardUIItem StreakRewardCardPrefab;
    public Transform CardsParent;

    public TextMeshProUGUI StreakDayText;
    public TextMeshProUGUI JokersText;
    public TextMeshProUGUI DaysLeftText;
    public GameObject ClaimButton;

    private readonly List<StreakRewardUIItem> cards = new List<StreakRewardUIItem>();

    public void Refresh()
    {
        int count = DailyLoginRewardDefinition.GetRewardsCount();
        for (int day = 0; day < count; day++)
        {
            // Cards are created in day order, so cards[day] always belongs to that day.
            if (day >= cards.Count)
            {
                cards.Add(Instantiate(StreakRewardCardPrefab, CardsParent, false));
            }
            cards[day].Init(day);
            cards[day].Refresh();
            cards[day].gameObject.SetActive(true);
        }
        // Spare cards left from an earlier, longer reward list are hidden, not destroyed.
        for (int i = count; i < cards.Count; i++)
        {
            cards[i].gameObject.SetActive(false);
        }

        DailyLoginManager login = DailyLoginManager.Instance;
        if (StreakDayText != null)
        {
            StreakDayText.text = string.Format(LocalizationManager.GetText("DAILY_STREAK_DAY_TEXT"), login.DailyStreakLength);
        }
        if (JokersText != null)
        {
            JokersText.text = string.Format(LocalizationManager.GetText("DAILY_STREAK_JOKERS_TEXT"), login.AvailableJokersCount());
        }
        if (DaysLeftText != null)
        {
            DaysLeftText.text = string.Format(LocalizationManager.GetText("DAILY_STREAK_DAYSLEFT_TEXT"), login.RewardDaysLeft());
        }
        if (ClaimButton != null)
        {
            ClaimButton.SetActive(login.IsRewardAvailableForClaiming);
        }
    }

    public void ClaimButtonClicked()
    {
        // Only visible cards are asked, in day order. The loop stops at the first card whose
        // TryToClaim succeeds, so one click claims at most one reward.
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].gameObject.activeSelf && cards[i].TryToClaim())
            {
                break;
            }
        }
        Refresh();
    }

    public void ToggleVisibility(bool show)
    {
        if (show)
        {
            // Refreshing before the show animation means the panel never opens with stale cards.
            Refresh();
        }
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
