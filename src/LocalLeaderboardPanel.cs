/*
 * Ranks the city neighbours together with the current player by reputation and writes them into a
 * fixed set of list rows. The player's own row is highlighted and leftover rows are hidden.
 */
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LocalLeaderboardPanel : MonoBehaviour
{
    [SerializeField]
    private List<PlayerLeaderboardListItem> leaderboardItems;

    public void Refresh()
    {
        List<PlayerContainer> playerList = new List<PlayerContainer>();
        // Copying into a new list keeps the sort below from reordering the manager's collection.
        playerList.AddRange(NeighbourRequestManager.Instance.CityNeighbours);
        playerList.Add(PlayerContainer.PlayerToContainer(false));

        playerList.Sort((l1, l2) =>
        {
            int ret = l1.Reputation.CompareTo(l2.Reputation);
            // Negating the comparison puts the highest reputation first; reputations 50, 200 and
            // 120 come out as 200, 120, 50.
            return -ret;
        });

        RefreshList(playerList);
    }
    private void RefreshList(List<PlayerContainer> playerList)
    {
        int count = 0;
        for (; count < leaderboardItems.Count && count < playerList.Count; count++)
        {
            PlayerLeaderboardListItem item = leaderboardItems[count];
            PlayerContainer player = playerList[count];

            bool self = string.Compare(player.FriendlyId, PlayerProfile.CurrentPlayer.FriendlyId) == 0; 
            item.RefreshListItem(count, player.PlayerId, player.PlayerName, player.Reputation, player.Level, -1, self);
            item.SetBgHighlight(0, self);
            item.gameObject.SetActive(true);
        }

        // With ten rows and four players, rows 0 to 3 are filled and rows 4 to 9 are hidden.
        for (; count < leaderboardItems.Count; count++)
        {
            leaderboardItems[count].gameObject.SetActive(false);
        }
    }

    public void ToggleVisibility(bool show)
    {
        UIElement element = this.GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(element, show);
    }

    public void OnShow()
    {

    }

    public void OnHide()
    {

    }
}
