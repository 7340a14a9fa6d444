using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	// exceptions the game logged since the running test started its game
	static readonly System.Collections.Generic.List<string> exceptions = new System.Collections.Generic.List<string>();

	static OnlineTests()
	{
		Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(text + "\n" + trace); };
	}

	internal static void StartLocal()
	{
		lock (exceptions) exceptions.Clear();
		TestGame.StartLocal();
	}

	/// <summary>The player leaves; the game must not have logged an exception meanwhile.</summary>
	internal static void Quit()
	{
		TestGame.Quit();
		lock (exceptions)
		{
			Assert.Empty(exceptions);
		}
	}

	// Runs body against a fresh server stand-in on a free loopback port ("127.0.0.1:port").
	internal static void WithServer(Action<string> body, string serverFolder = null)
	{
		int port = TestGame.FreePort();
		var server = Program.Start(port, serverFolder ?? TestGame.NewDataFolder());
		try { body("127.0.0.1:" + port); }
		finally { server.Stop(); Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", null); }
	}

	// Starts the game on the device whose data is in folder. Each device is its own process on a
	// phone, so its device id (read once per process by ServerSettings) is that folder's, and its
	// owner signs in to the platform service with an account of their own.
	internal static void StartDevice(string folder, string server, string signInUser = null)
	{
		Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", signInUser);
		lock (exceptions) exceptions.Clear();
		EngineHost.SetDataPath(folder);
		typeof(ServerSettings).GetField("DefaultDeviceId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, SystemInfo.deviceUniqueIdentifier);
		TestGame.Start(folder, server, true);
	}

	// A device plays a session against the server: logs in, gains reputation, leaves (saves).
	static void PlayAndLeave(string folder, string server, int reputation)
	{
		StartDevice(folder, server);
		PlayerProfile.CurrentPlayer.ReceiveReputation(reputation);
		Quit();
	}

	// The scene's part: a list's cell prefab is a blank of the list's concrete cell type.
	internal static void UseCell<T>(EnhancedListController list, string prefabField = "CellPrefab") where T : EnhancedScrollerCellView
	{
		FieldInfo prefab = null;
		for (var t = list.GetType(); prefab == null; t = t.BaseType) prefab = t.GetField(prefabField, BindingFlags.NonPublic | BindingFlags.Instance);
		prefab.SetValue(list, ((Component)prefab.GetValue(list)).gameObject.GetComponent<T>());
	}

	internal static T Field<T>(object owner, string name)
	{
		for (var t = owner.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			if (f != null) return (T)f.GetValue(owner);
		}
		throw new MissingFieldException(owner.GetType().Name, name);
	}

	internal static string InfoMessage()
	{
		return Field<TextMeshProUGUI>(UIController.Instance, "GeneralInfoText").text;
	}

	// Job 18: the global leaderboard ranks the stored players by reputation, the own row marked;
	// the league group lists the players of the player's league.
	[Fact]
	public void LeaderboardAndLeagueGroupRankTwoStoredPlayers()
	{
		WithServer(server =>
		{
			string a = TestGame.NewDataFolder(), b = TestGame.NewDataFolder();
			PlayAndLeave(a, server, 5);
			PlayAndLeave(b, server, 40);
			StartDevice(a, server);
			var panel = UIController.Instance.LeaguePanel;
			var list = Field<GlobalLeaderboardList>(panel, "GlobalLeaderboardListController");
			UseCell<PlayerLeaderboardListItem>(list);
			panel.ShowGlobalLeaderboard();
			Assert.True(EngineHost.RunUntil(() => NeighbourRequestManager.Instance.LeaderboardData != null, 10f));
			var board = NeighbourRequestManager.Instance.LeaderboardData;
			Assert.Equal(new[] { "2", "1" }, board.LeaderboardPlayers.Select(p => p.PlayerId).ToArray());
			Assert.Equal(1, board.PlayerRank);
			var rows = Field<EnhancedScroller>(list, "ScrollView").GetComponentsInChildren<PlayerLeaderboardListItem>();
			Assert.Equal(new[] { "1.", "2." }, rows.Select(r => r.IndexText.text).ToArray());
			Assert.Equal(PlayerProfile.CurrentPlayer.Name, rows[1].PlayerNameText.text);
			Assert.False(rows[1].VisitButton.activeSelf);   // no visiting oneself
			Assert.True(rows[0].VisitButton.activeSelf);

			var group = Field<LeagueGroupListController>(panel, "LeagueGroupList");
			UseCell<LeaguePlayerListItem>(group);
			UseCell<RelegationPromotionListItem>(group, "PromotionCellPrefab");
			UseCell<RelegationPromotionListItem>(group, "RelegationCellPrefab");
			panel.ShowLeagueGroup();
			Assert.True(EngineHost.RunUntil(() => LeagueManager.Instance.LeagueGroupDataFetched, 10f));
			Assert.Equal(new[] { "2", "1" }, LeagueManager.Instance.CurrentLeagueGroup.GroupPlayers.Select(p => p.PlayerId).ToArray());
			Assert.Equal("Bronze", LeagueManager.Instance.CurrentLeague.Name);
			Quit();
		});
	}

	// A patient with the illness is brought in and leaves cured, as after his treatment.
	internal static void CurePatient(IllnessType illness)
	{
		Patient patient = PatientGenerator.Instance.AdmitPatientIntoHospital(PatientGenerator.CreatePatientContainer(illness));
		patient.VisitedRooms.Add(patient.Illness.TreatmentRoomType);
		patient.IsCuredSuccessfully = true;
		patient.LeaveHospital();
	}

	// Job 19: the week's event comes with the login; the player pays the entry fee and registers,
	// cures a patient of a goal illness for event score, and the score he leaves with ranks him on
	// the event leaderboard another player sees.
	[Fact]
	public void EventRegistrationScoreAndLeaderboard()
	{
		WithServer(server =>
		{
			string a = TestGame.NewDataFolder(), b = TestGame.NewDataFolder();
			StartDevice(a, server);
			CityEvent e = CityEventManager.CurrentEvent;
			Assert.True(e != null && e.IsActive, "no running event after the login");
			Assert.True(CityEventManager.CanRegisterForEvent && !CityEventManager.IsParticipatingInEvent);
			var panel = UIController.Instance.CityEventsPanel;
			UseCell<PlayerLeaderboardListItem>(panel.EventLeaderboardPanel.LeaderboardList);
			panel.ToggleVisibility(true);
			panel.ToggleDefaultDisplay();
			var goals = Field<CityEventGoalsPanel>(panel, "EventGoalsPanel");
			Assert.Equal(e.Title, goals.EventTitleText.text);
			Assert.True(goals.RegisterPanel.activeSelf);
			long money = PlayerProfile.CurrentPlayer.Money;
			goals.RegisterButtonClicked();
			Assert.Equal(money - CityEventManager.EntryFee, PlayerProfile.CurrentPlayer.Money);
			Assert.True(EngineHost.RunUntil(() => CityEventManager.IsParticipatingInEvent, 10f), "registration not answered");
			Assert.False(goals.RegisterPanel.activeSelf);

			CityEventGoal goal = e.Goals.First(g => g.TargetIllness != IllnessType.None);
			CurePatient(goal.TargetIllness);
			Assert.Equal(goal.GoalValue, CityEventManager.CurrentEventScore);
			Assert.Equal(1, goal.TimesScored);
			Quit();

			StartDevice(b, server);
			Assert.False(CityEventManager.IsParticipatingInEvent);
			panel = UIController.Instance.CityEventsPanel;
			UseCell<PlayerLeaderboardListItem>(panel.EventLeaderboardPanel.LeaderboardList);
			panel.ToggleVisibility(true);
			Assert.True(EngineHost.RunUntil(() => CityEventManager.CurrentEventLeaderboard != null, 10f), "no event leaderboard");
			var board = CityEventManager.CurrentEventLeaderboard;
			Assert.Equal("1", board.LeaderboardPlayers.Single().PlayerId);
			Assert.Equal(goal.GoalValue, board.LeaderboardPlayers.Single().Score);
			Assert.Equal(-1, board.PlayerRank);
			Quit();
		});
	}

	// Job 20 (and 18): the city map shows the other stored player, also on the local leaderboard;
	// the player visits his hospital from his pin and comes back to his own.
	[Fact]
	public void CityMapVisitNeighbourAndReturn()
	{
		WithServer(server =>
		{
			string a = TestGame.NewDataFolder(), b = TestGame.NewDataFolder();
			PlayAndLeave(a, server, 30);
			StartDevice(b, server);
			var city = UIController.Instance.CityUIController;
			var pin = UnityEngine.Object.Instantiate(city.CurrentPlayerHospitalItem, city.transform);   // the map's neighbour pin
			city.NeighbourHospitalItems.Add(pin);
			city.NeighbourBuildings.Add(new GameObject("Neighbour building"));
			var localRows = Field<System.Collections.Generic.List<PlayerLeaderboardListItem>>(city.LocalLeaderboard, "leaderboardItems");
			for (int i = 0; i < 3; i++) localRows.Add(SpecialPatientTests.ScenePart<PlayerLeaderboardListItem>(city.LocalLeaderboard.transform));
			UIController.Instance.MainUIController.CityButtonClicked();
			Assert.True(EngineHost.RunUntil(() => city.IsShowingCityMap, 10f), "the city map did not open");
			PlayerContainer neighbour = NeighbourRequestManager.Instance.CityNeighbours.Single();
			Assert.Equal("1", neighbour.PlayerId);
			Assert.True(pin.gameObject.activeSelf);
			Assert.Equal(neighbour.PlayerName, pin.NameLabel.text);
			Assert.Equal(neighbour.Reputation.ToString(), pin.ReputationLabel.text);
			// the local leaderboard: the neighbour (30) above the player (0), the third row unused
			Assert.Equal(new[] { neighbour.PlayerName, PlayerProfile.CurrentPlayer.Name }, localRows.Take(2).Select(r => r.PlayerNameText.text).ToArray());
			Assert.False(localRows[0].OwnPlayerBgImage.gameObject.activeSelf);
			Assert.True(localRows[1].OwnPlayerBgImage.gameObject.activeSelf);
			Assert.False(localRows[2].gameObject.activeSelf);

			long money = PlayerProfile.CurrentPlayer.Money;
			pin.VisitPlayerButtonClicked();
			Assert.True(EngineHost.RunUntil(() => GameStateManager.IsVisitingHospital && GameStateManager.HospitalLoadedSuccessfully, 20f), "the visit did not load");
			Assert.False(city.IsShowingCityMap);
			Assert.Equal(neighbour.PlayerName, UIController.Instance.MainUIController.HospitalSignNameText.text);

			UIController.Instance.MainUIController.ReturnToOwnHospitalClicked();
			Assert.True(EngineHost.RunUntil(() => !GameStateManager.IsVisitingHospital && GameStateManager.HospitalLoadedSuccessfully, 20f), "did not come back");
			Assert.Equal("2", PlayerProfile.CurrentPlayer.Id);
			Assert.Equal(money, PlayerProfile.CurrentPlayer.Money);
			Quit();
		});
	}

	// Job 21: after the login the game asks for the day's sale, the running timed content and the
	// player's A/B group: sale packages give their bonus diamonds until the sale ends, the content's
	// prop is offered, the group's reward video settings apply.
	[Fact]
	public void SaleTimedContentAndAbGroupFromServer()
	{
		WithServer(server =>
		{
			StartDevice(TestGame.NewDataFolder(), server);
			Assert.True(EngineHost.RunUntil(() => PremiumSaleManager.Instance.CurrentSale != null
				&& TimedContentManager.Instance.TimedContent.Count > 0, 10f), "sale or content missing");

			var sale = Newtonsoft.Json.JsonConvert.DeserializeObject<PremiumSaleContainer>(Tables.SaleAt(TimeManager.DateTimeToUnixTimeStamp(TimeManager.Now)).ToString());
			Assert.Equal(sale.SaleTitle, PremiumSaleManager.Instance.CurrentSale.SaleTitle);
			Assert.True(PremiumSaleManager.Instance.IsCurrentSaleActive());
			DiamondPackageType package = sale.TargetPackages[0];
			int diamonds = PremiumPackageDefinitions.GetDiamondPackage(package).DiamondValue;
			Assert.Equal(diamonds + (int)(diamonds * sale.SaleBonuses.BonusDiamonds), PremiumSaleManager.Instance.GetPremiumPurchaseAmount(package));
			DateTime now = TimeManager.Now;
			TimeManager.ServerUTC = TimeManager.UnixTimeStampToDateTime(sale.EndTime).AddSeconds(1);   // the sale is over
			Assert.Equal(diamonds, PremiumSaleManager.Instance.GetPremiumPurchaseAmount(package));
			TimeManager.ServerUTC = now;

			Assert.All(TimedContentManager.Instance.TimedContent, c => Assert.True(c.StartDate <= TimeManager.Now && c.IsAvailable()));
			TimedContentContainer content = TimedContentManager.Instance.TimedContent[0];
			Assert.True(TimedContentManager.Instance.IsPropAvailable(content.ContentData.Props[0], content.ContentData.PropVariations[0]));

			// the stand-in's group of player 1 (an earlier login in this process may have left another)
			Assert.True(EngineHost.RunUntil(() => AbGroupTestingManager.PlayerGroup == "B", 10f), "the group was not applied");
			Assert.False(HossimSettings.BlueprintRVEnabled);
			Assert.Equal(5, RewardVideoDefinition.GetMaxRVsOfType(RewardVideoType.DiamondReward));
			Quit();
		});
	}

	// The player registers for the running event on the open events panel and cures a patient of
	// its first illness goal.
	static void JoinEventAndScore()
	{
		var panel = UIController.Instance.CityEventsPanel;
		UseCell<PlayerLeaderboardListItem>(panel.EventLeaderboardPanel.LeaderboardList);
		panel.ToggleVisibility(true);
		panel.ToggleDefaultDisplay();
		Field<CityEventGoalsPanel>(panel, "EventGoalsPanel").RegisterButtonClicked();
		Assert.True(EngineHost.RunUntil(() => CityEventManager.IsParticipatingInEvent, 10f), "registration not answered");
		CurePatient(CityEventManager.CurrentEvent.Goals.First(g => g.TargetIllness != IllnessType.None).TargetIllness);
	}

	// Job 19: without the coins for the entry fee the player is not registered and pays nothing.
	[Fact]
	public void EventEntryNotAffordableIsRefused()
	{
		WithServer(server =>
		{
			StartDevice(TestGame.NewDataFolder(), server);
			PlayerProfile.CurrentPlayer.Money = CityEventManager.EntryFee - 1;
			var panel = UIController.Instance.CityEventsPanel;
			panel.ToggleVisibility(true);
			panel.ToggleDefaultDisplay();
			Field<CityEventGoalsPanel>(panel, "EventGoalsPanel").RegisterButtonClicked();
			Assert.Equal("You don't have enough coins to join this event.", InfoMessage());
			EngineHost.RunSeconds(1f);
			Assert.False(CityEventManager.IsParticipatingInEvent);
			Assert.Equal(CityEventManager.EntryFee - 1, PlayerProfile.CurrentPlayer.Money);
			Quit();
		});
	}

	// Job 19: once the event is over, the player's next login brings its ranking reward; the events
	// panel opens it and the player takes it, once.
	[Fact]
	public void EventRankingRewardAfterTheEvent()
	{
		string serverFolder = TestGame.NewDataFolder(), device = TestGame.NewDataFolder();
		WithServer(server =>
		{
			StartDevice(device, server);
			JoinEventAndScore();
			Quit();
		}, serverFolder);

		// a week later: the event he took part in is last week's
		string file = Path.Combine(serverFolder, "players", "1.json");
		var stored = Newtonsoft.Json.Linq.JObject.Load(new Newtonsoft.Json.JsonTextReader(new StringReader(File.ReadAllText(file))) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None });
		var events = (Newtonsoft.Json.Linq.JObject)stored["Events"];
		var entry = events.Properties().Single();
		entry.Remove();
		events[(int.Parse(entry.Name) - 1).ToString()] = entry.Value;
		File.WriteAllText(file, stored.ToString());

		WithServer(server =>
		{
			StartDevice(device, server);
			SupportGiftContainer gift = SupportGiftsManager.GetNextUnclaimedGift();
			Assert.NotNull(gift);
			Assert.Equal(int.Parse(entry.Name) - 1, gift.EventId);
			long diamonds = PlayerProfile.CurrentPlayer.PremiumMoney;
			var panel = UIController.Instance.CityEventsPanel;
			var opening = Field<CityEventRewardsOpeningPanel>(panel, "RewardsOpeningPanel");
			var openingElement = opening.GetComponent<DoozyUI.UIElement>();
			openingElement.OnInAnimationsStart.AddListener(opening.OnShow);   // the scene's wiring
			panel.ToggleVisibility(true);
			panel.ToggleDefaultDisplay();
			Assert.True(openingElement.isVisible);
			opening.OnConfirmButtonClick();
			Assert.Equal(diamonds + gift.PremiumMoney, PlayerProfile.CurrentPlayer.PremiumMoney);
			Assert.True(gift.PremiumMoney > 0);   // the top rank's reward
			Assert.Null(SupportGiftsManager.GetNextUnclaimedGift());
			Assert.False(openingElement.isVisible);
			EngineHost.RunSeconds(1f);
			Quit();

			StartDevice(device, server);
			Assert.Null(SupportGiftsManager.GetNextUnclaimedGift());
			Quit();
		}, serverFolder);
	}

	// Job 20: leaving the app during a visit closes the visit; back in the app the player is home,
	// and nothing of the visited hospital was saved as his.
	[Fact]
	public void LeavingTheAppDuringAVisitComesBackHome()
	{
		WithServer(server =>
		{
			string a = TestGame.NewDataFolder(), b = TestGame.NewDataFolder();
			PlayAndLeave(a, server, 30);
			StartDevice(b, server);
			string ownName = PlayerProfile.CurrentPlayer.Name;
			NeighbourRequestManager.Instance.RequestFetchNeighbour("1", null, "neighbour");
			Assert.True(EngineHost.RunUntil(() => GameStateManager.IsVisitingHospital && GameStateManager.HospitalLoadedSuccessfully, 20f), "the visit did not load");
			EngineHost.Focus(false);
			EngineHost.Focus(true);
			Assert.True(EngineHost.RunUntil(() => !SceneController.IsCurrentSceneGame(), 5f), "the visit stayed");
			Assert.True(EngineHost.RunUntil(() => SceneController.IsCurrentSceneGame() && GameStateManager.HospitalLoadedSuccessfully, 30f), "did not come back");
			Assert.False(GameStateManager.IsVisitingHospital);
			Assert.Equal("2", PlayerProfile.CurrentPlayer.Id);
			Assert.Equal(ownName, UIController.Instance.MainUIController.HospitalSignNameText.text);
			Quit();
		});
	}

	// Job 20: the trade offer's world button opens the blueprint store with the day's offer.
	[Fact]
	public void TradeOfferButtonOpensBlueprintStore()
	{
		StartLocal();
		var button = SpecialPatientTests.ScenePart<WorldButtonTradeOffer>(null);
		button.OnClick();
		var store = UISingleton<BlueprintStoreUIPanel>.Instance;
		Assert.True(store.ContentWindow.isVisible);
		Assert.True(store.MainOfferPanel.isVisible);
		Quit();
	}
}
