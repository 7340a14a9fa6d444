using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneParts
{
	static void OnlineParts()
	{
		// Leagues and leaderboards: each list's cell, the league group's zone rows.
		SceneData.Holds(typeof(AllLeaguesListController), "CellPrefab", typeof(LeagueListItem));
		SceneData.Holds(typeof(LeagueGroupListController), "CellPrefab", typeof(LeaguePlayerListItem));
		SceneData.Holds(typeof(LeagueGroupListController), "PromotionCellPrefab", typeof(RelegationPromotionListItem));
		SceneData.Holds(typeof(LeagueGroupListController), "RelegationCellPrefab", typeof(RelegationPromotionListItem));
		SceneData.Holds(typeof(GlobalLeaderboardList), "CellPrefab", typeof(PlayerLeaderboardListItem));
		// The rankings panel: a page for each MultiplayerRankingsPanelContent, the two league tab
		// buttons (league group, all leagues), the Facebook part refreshed on show.
		SceneData.Holds(typeof(MultiplayerRankingsUIPanel), "ContentPanels", null, 4);
		SceneData.Holds(typeof(MultiplayerRankingsUIPanel), "LeagueControlButtons", null, 2);
		SceneData.Wires<MultiplayerRankingsUIPanel>(panel => panel.GetComponent<UIElement>().OnInAnimationsStart.AddListener(panel.OnShow));

		// The city map: a pin and a building for each neighbour the server sends (at most 20), and a
		// local leaderboard row for each of them and the player.
		SceneData.Holds(typeof(CityUIController), "NeighbourHospitalItems", typeof(CityPlayerDetailsPanel), 20);
		SceneData.Holds(typeof(CityUIController), "NeighbourBuildings", null, 20);
		SceneData.Holds(typeof(LocalLeaderboardPanel), "leaderboardItems", typeof(PlayerLeaderboardListItem), 21);

		// City events: the ranking rewards list's cell, a reward card for each kind of reward a gift
		// shows (money, exp, diamonds, reputation, boxes), the reward opening panel refreshed on show.
		SceneData.Holds(typeof(CityEventRewardsListController), "CellPrefab", typeof(CityEventRankingRewardListItem));
		SceneData.Holds(typeof(CityEventRankingRewardListItem), "RewardsParent", typeof(RewardsListItem), 5);
		SceneData.Wires<CityEventRewardsOpeningPanel>(panel => panel.GetComponent<UIElement>().OnInAnimationsStart.AddListener(panel.OnShow));

		// The trade offer's world button in the hospital, whose button opens the blueprint store.
		SceneData.Holds(typeof(HospitalEnvironmentManager), "WorldButtonTradeOffer", typeof(WorldButtonTradeOffer));
		SceneData.Wires<WorldButtonTradeOffer>(b => b.GetComponent<Button>().onClick.AddListener(b.OnClick));
	}
}
