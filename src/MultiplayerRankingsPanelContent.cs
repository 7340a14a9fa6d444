// The panels of the rankings window, by panel index.
public enum MultiplayerRankingsPanelContent
{
    LeagueGroup,
    Global,
    FriendsList,
    AllLeagues
}
