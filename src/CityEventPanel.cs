/*
 * Drives the city event screen, switching between the goals, rewards and leaderboard subpanels.
 * Showing the panel first checks CityEventManager.CurrentEvent. With no active event, it shows a
 * coming-soon advisor dialog and hides itself instead. Otherwise it requests the leaderboard,
 * whose data later reaches the leaderboard subpanel through LeaderboardDataArrived. Refresh may
 * open the rewards-opening panel and then redraws the goals for the current event.
 */
using DG.Tweening;
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CityEventPanel : MonoBehaviour
{
    [SerializeField]
    private CityEventGoalsPanel EventGoalsPanel;
    [SerializeField]
    private CityEventRewardsPanel EventRewardsPanel;
    public CityEventLeaderboardPanel EventLeaderboardPanel;
    [SerializeField]
    private CityEventRewardsOpeningPanel RewardsOpeningPanel;

    public void Refresh()
    {
        // The rewards-opening panel is null-checked. When it is absent, only the goals are
        // redrawn.
        if (RewardsOpeningPanel != null && RewardsOpeningPanel.ShouldShow())
        {
            RewardsOpeningPanel.ToggleVisibility(true);
        }

        CityEvent e = CityEventManager.CurrentEvent;
        EventGoalsPanel.Refresh(e);
    }

    void ResetViewport(bool enableScroll)
    {
        // Finds the first ScrollRect on this object or its children, and scrolls it back to the
        // left edge.
        ScrollRect scroll = GetComponentInChildren<ScrollRect>();
        if (scroll != null)
        {
            scroll.enabled = enableScroll;
            scroll.horizontalNormalizedPosition = 0f;
        }
    }

    void RefreshNoEventDisplay()
    {
        GenericAdvisorDialog.Instance.ShowDialog(LocalizationManager.GetText("UI_EVENTS_COMING_SOON_TEXT"),
                                LocalizationManager.GetText("CONFIRMATION_OK"), null, DialogIconType.City);

        // Passing false skips the active-event check, so this call cannot loop back into the
        // dialog.
        ToggleVisibility(false);
    }

    public void LeaderboardDataArrived(GetLeaderboardResponseData data)
    {
        EventLeaderboardPanel.LeaderboardDataArrived(data);
    }

    public void PlayerRegisteredAsParticipant()
    {
        Refresh();
    }

    public void LeaderboardButtonClicked()
    {
        EventGoalsPanel.ToggleVisibility(false);
        EventLeaderboardPanel.ToggleVisibility(true);
    }

    public void RewardsButtonClicked()
    {
        EventGoalsPanel.ToggleVisibility(false);
        EventRewardsPanel.ToggleVisibility(true);
        EventRewardsPanel.Refresh();
    }

    public void ToggleDefaultDisplay()
    {
        Refresh();
        EventGoalsPanel.ToggleVisibility(true);
        EventRewardsPanel.ToggleVisibility(false);
        EventLeaderboardPanel.ToggleVisibility(false);
    }

    public void ToggleVisibility(bool show)
    {
        if (show)
        {
            CityEvent current = CityEventManager.CurrentEvent;
            if (current == null ||
                !current.IsActive)
            {
                RefreshNoEventDisplay();
                return;
            }

            // The request is sent every time the panel is shown with an active event.
            CityEventManager.RequestLeaderboard();
        }

        var uiElement = GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(uiElement, show);
    }

    public void OnShow()
    {
    }

    /// <summary>
    /// Closes the rewards and leaderboard subpanels but leaves the goals subpanel as it is.
    /// </summary>
    public void OnHide()
    {
        EventRewardsPanel.ToggleVisibility(false);
        EventLeaderboardPanel.ToggleVisibility(false);
    }

    public void RefreshEventDataArrived()
    {
        CityEvent current = CityEventManager.CurrentEvent;
        // With no active event, the stored calendar is replaced by an empty response whose Events
        // list is null.
        if (current == null ||
            !current.IsActive)
        {
            // Should trigger the coming soon dialog
            CityEventManager.EventCalendar = new GetEventCalendarResponseData()
            {
            };
        }
    }

    public void EventCalendarArrived()
    {}
}
