using TMPro;
using UnityEngine;

/// <summary>
/// The leaderboard page of the city event panel: the players of the event ranked by event score,
/// with the player's own rank and score above the list.
/// </summary>
public class CityEventLeaderboardPanel : MonoBehaviour
{
    public TextMeshProUGUI PanelTitle;
    public TextMeshProUGUI PlayerRankText;
    public TextMeshProUGUI PlayerScoreText;
    public GlobalLeaderboardList LeaderboardList;

    public void LeaderboardDataArrived(GetLeaderboardResponseData data)
    {
        if (PanelTitle != null)
        {
            PanelTitle.text = LocalizationManager.GetText("UI_EVENTS_LEADERBOARD_TITLE_TEXT");
        }
        if (PlayerRankText != null)
        {
            bool ranked = data != null && data.PlayerRank >= 0 && CityEventManager.IsParticipatingInEvent;
            PlayerRankText.text = ranked ? (data.PlayerRank + 1).ToString() : "-";
        }
        if (PlayerScoreText != null)
        {
            PlayerScoreText.text = CityEventManager.CurrentEventScore.ToString();
        }

        if (LeaderboardList != null && data != null)
        {
            LeaderboardList.LeaderboardDataArrived(data);
        }
    }

    public void ToggleVisibility(bool show)
    {
        gameObject.SetActive(show);
        if (show)
        {
            LeaderboardDataArrived(CityEventManager.CurrentEventLeaderboard);
        }
    }
}
