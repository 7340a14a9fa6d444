/*
 * Panel holding the global leaderboard and the friends leaderboard. At start it fills its title
 * labels from localized text. ShowGlobalLeaderboard loads and shows the global list, shows the
 * panel and hides the friends list. Hiding the panel hides both lists.
 */
using UnityEngine;
using TMPro;
using DoozyUI;

public class LeaderboardPanel : MonoBehaviour
{
    public GlobalLeaderboardList GlobalLeaderboard;
    public FacebookFriendList FacebookLeaderboard;
    public TextMeshProUGUI PanelTitle;
    public TextMeshProUGUI GlobalLeaderboardTabTitle;

    private void Start()
    {
        UpdateInfoLabels();
    }

    private void UpdateInfoLabels()
    {
        if (PanelTitle != null)
        {
            var locText = LocalizationManager.GetText("UI_CITY_GLOBAL_LEADERBOARD_TEXT");
            PanelTitle.text = locText;
        }

        if (GlobalLeaderboardTabTitle != null)
        {
            var locText = LocalizationManager.GetText("UI_CITY_GLOBAL_LEADERBOARD_TAB_TEXT");
            GlobalLeaderboardTabTitle.text = locText;
        }
    }

    /// <summary>
    /// The global list is asked to load before the panel is shown, and the friends list is always
    /// hidden here.
    /// </summary>
    public void ShowGlobalLeaderboard()
    {
        if (GlobalLeaderboard != null)
        {
            GlobalLeaderboard.ShowLeaderboard();
        }
        ToggleVisibility(true);
        ToggleFacebookLeaderboard(false);
    }

    private void ToggleGlobalLeaderboard(bool show)
    {
        if (GlobalLeaderboard != null)
        {
            GlobalLeaderboard.ToggleVisibility(show);
        }
    }

    private void ToggleFacebookLeaderboard(bool show)
    {
        if (FacebookLeaderboard != null)
        {
            FacebookLeaderboard.ToggleVisibility(show);
        }
    }

    public void ToggleVisibility(bool show)
    {
        UIElement uiElement = GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(uiElement, show, false);
    }

    public void OnShow()
    {

    }

    /// <summary>
    /// Hides both lists so that neither is still visible the next time the panel opens.
    /// </summary>
    public void OnHide()
    {
        ToggleGlobalLeaderboard(false);
        ToggleFacebookLeaderboard(false);
    }
}
