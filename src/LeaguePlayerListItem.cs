/// <summary>
/// A player's row in the list of the player's league group: rank, name, score and level, the
/// player's own row highlighted and the others with a visit button.
/// </summary>
public class LeaguePlayerListItem : PlayerLeaderboardListItem
{
    public void Refresh(LeaderboardPlayerContainer data, int rank)
    {
        if (data == null)
        {
            return;
        }

        RefreshListItem(rank, data.PlayerId, data.Name, data.Score, data.Level, data.Beauty, data.IsOwnPlayer);
    }
}
