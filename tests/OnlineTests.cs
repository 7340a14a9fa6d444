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
	// phone, so its device id (read once per process by ServerSettings) is that folder's, its
	// Facebook friends cache starts empty, and its owner signs in to the platform service with an
	// account of their own.
	internal static void StartDevice(string folder, string server, string signInUser = null)
	{
		Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", signInUser);
		lock (exceptions) exceptions.Clear();
		EngineHost.SetDataPath(folder);
		FacebookManager.ClearCache();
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

	// The leagues button opens the player's league group; the panel's tabs show the global
	// leaderboard, ranking the stored players by reputation with the own row marked, and every
	// league with its bonuses.
	[Fact]
	public void LeaguesAndLeaderboardShowTheirRows()
	{
		WithServer(server =>
		{
			string a = TestGame.NewDataFolder(), b = TestGame.NewDataFolder();
			PlayAndLeave(a, server, 5);
			PlayAndLeave(b, server, 40);
			StartDevice(a, server);
			var panel = UIController.Instance.LeaguePanel;
			UIController.Instance.MainUIController.LeaguesButtonClicked();
			Assert.True(EngineHost.RunUntil(() => LeagueManager.Instance.LeagueGroupDataFetched, 10f));
			Assert.Equal("Bronze", LeagueManager.Instance.CurrentLeague.Name);
			var group = Field<LeagueGroupListController>(panel, "LeagueGroupList");
			Assert.Equal(LeagueManager.Instance.CurrentLeagueGroup.GroupPlayers.Select(p => p.Name), Rows<LeaguePlayerListItem>(group).Select(r => r.PlayerNameText.text));
			Assert.Equal(PlayerProfile.CurrentPlayer.Name, Rows<LeaguePlayerListItem>(group)[1].PlayerNameText.text);
			Assert.NotEmpty(Rows<RelegationPromotionListItem>(group));   // the promotion zone below both

			panel.ShowGlobalLeaderboard();
			Assert.True(EngineHost.RunUntil(() => NeighbourRequestManager.Instance.LeaderboardData != null, 10f));
			var board = NeighbourRequestManager.Instance.LeaderboardData;
			Assert.Equal(new[] { "2", "1" }, board.LeaderboardPlayers.Select(p => p.PlayerId).ToArray());
			Assert.Equal(1, board.PlayerRank);
			var rows = Rows<PlayerLeaderboardListItem>(Field<GlobalLeaderboardList>(panel, "GlobalLeaderboardListController"));
			Assert.Equal(new[] { "1.", "2." }, rows.Select(r => r.IndexText.text).ToArray());
			Assert.Equal(PlayerProfile.CurrentPlayer.Name, rows[1].PlayerNameText.text);
			Assert.False(rows[1].VisitButton.activeSelf);   // no visiting oneself
			Assert.True(rows[0].VisitButton.activeSelf);

			panel.ShowAllLeagues();
			var leagues = Rows<LeagueListItem>(Field<AllLeaguesListController>(panel, "AllLeaguesList"));
			Assert.Equal(LeagueManager.Instance.AllLeagues.Select(l => l.Name), leagues.Select(r => Field<TextMeshProUGUI>(r, "LeagueName").text));
			Assert.Equal("+5%", Field<TextMeshProUGUI>(leagues.Last(), "IncomeBonusText").text);   // the Diamond league's
			Quit();
		});
	}

	// The rows a list shows.
	internal static T[] Rows<T>(EnhancedListController list) where T : Component
	{
		return Field<EnhancedScroller>(list, "ScrollView").GetComponentsInChildren<T>();
	}

	// A patient with the illness is brought in and leaves cured, as after his treatment.
	internal static void CurePatient(IllnessType illness)
	{
		Patient patient = PatientGenerator.Instance.AdmitPatientIntoHospital(PatientGenerator.CreatePatientContainer(illness));
		patient.VisitedRooms.Add(patient.Illness.TreatmentRoomType);
		patient.IsCuredSuccessfully = true;
		patient.LeaveHospital();
	}

	// The week's event comes with the login; the player pays the entry fee and registers,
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
			panel.ToggleVisibility(true);
			Assert.True(EngineHost.RunUntil(() => CityEventManager.CurrentEventLeaderboard != null, 10f), "no event leaderboard");
			var board = CityEventManager.CurrentEventLeaderboard;
			Assert.Equal("1", board.LeaderboardPlayers.Single().PlayerId);
			Assert.Equal(goal.GoalValue, board.LeaderboardPlayers.Single().Score);
			Assert.Equal(-1, board.PlayerRank);
			panel.LeaderboardButtonClicked();
			var row = Rows<PlayerLeaderboardListItem>(panel.EventLeaderboardPanel.LeaderboardList).Single();
			Assert.Equal(goal.GoalValue.ToString(), row.ReputationText.text);
			// the rewards tab: a row for each range of ranks, with its rewards
			panel.RewardsButtonClicked();
			var rewards = Rows<CityEventRankingRewardListItem>(Field<CityEventRewardsListController>(Field<CityEventRewardsPanel>(panel, "EventRewardsPanel"), "RewardsList"));
			Assert.Equal(new[] { "1 - 3", "4 - 10", "11 - 25", "26+" }, rewards.Select(r => r.RankText.text));
			Assert.Equal(CityEventManager.Rewards[0].GetDisplaySprites().Count, rewards[0].RewardsParent.GetComponentsInChildren<RewardsListItem>().Length);
			Quit();
		});
	}

	// The city map shows the other stored player, also on the local leaderboard;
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
			var localRows = Field<System.Collections.Generic.List<PlayerLeaderboardListItem>>(city.LocalLeaderboard, "leaderboardItems");
			UIController.Instance.MainUIController.CityButtonClicked();
			Assert.True(EngineHost.RunUntil(() => city.IsShowingCityMap, 10f), "the city map did not open");
			PlayerContainer neighbour = NeighbourRequestManager.Instance.CityNeighbours.Single();
			Assert.Equal("1", neighbour.PlayerId);
			var pin = city.NeighbourHospitalItems[0];   // the map's first neighbour pin
			Assert.True(pin.gameObject.activeSelf && city.NeighbourBuildings[0].activeSelf);
			Assert.False(city.NeighbourHospitalItems[1].gameObject.activeSelf);
			Assert.Equal(neighbour.PlayerName, pin.NameLabel.text);
			Assert.Equal(neighbour.Reputation.ToString(), pin.ReputationLabel.text);
			// the local leaderboard: the neighbour (30) above the player (0), the other rows unused
			Assert.Equal(new[] { neighbour.PlayerName, PlayerProfile.CurrentPlayer.Name }, localRows.Take(2).Select(r => r.PlayerNameText.text).ToArray());
			Assert.False(localRows[0].OwnPlayerBgImage.gameObject.activeSelf);
			Assert.True(localRows[1].OwnPlayerBgImage.gameObject.activeSelf);
			Assert.False(localRows[2].gameObject.activeSelf);

			long money = PlayerProfile.CurrentPlayer.Money;
			pin.SmallDetailsButtonTapped();
			Assert.True(pin.LargeDetailsPanel.activeSelf);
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

	// After the login the game asks for the day's sale, the running timed content and the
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

			// the month's timed props are in the prop shop until the month ends
			TimedContentContainer content = TimedContentManager.Instance.TimedContent.Last();   // this login's (earlier ones in this process left theirs)
			Assert.True(content.StartDate <= TimeManager.Now && content.IsAvailable());
			UIController.Instance.ShopUIController.OpenShopButtonClicked();
			UIController.Instance.ShopUIController.ChangeStoreMode(1);   // the props tab
			Assert.Equal(content.ContentData.Props.Select((p, i) => p + " " + content.ContentData.PropVariations[i]).OrderBy(c => c), TimedPropCards());
			TimeManager.ServerUTC = content.EndDate.AddSeconds(1);
			Assert.Empty(TimedPropCards());
			TimeManager.ServerUTC = now;

			// the stand-in's group of player 1 (an earlier login in this process may have left another)
			Assert.True(EngineHost.RunUntil(() => AbGroupTestingManager.PlayerGroup == "B", 10f), "the group was not applied");
			Assert.False(HossimSettings.BlueprintRVEnabled);
			Assert.Equal(5, RewardVideoDefinition.GetMaxRVsOfType(RewardVideoType.DiamondReward));
			Quit();
		});
	}

	// The timed (extra content) props the prop shop shows on its statue and plant tabs, in order.
	static string[] TimedPropCards()
	{
		var shop = UIController.Instance.ShopUIController;
		var cards = new System.Collections.Generic.List<string>();
		foreach (var mode in new[] { ShopModeProps.Statues, ShopModeProps.Plants })
		{
			shop.ChangePropStoreMode((int)mode);
			foreach (var card in Rows<ShopCardProp>(Field<PropListController>(shop, "propListController")))
			{
				PropType type = Field<PropType>(card, "PropType");
				int variation = Field<int>(card, "Variation");
				if (PropDefinition.GetIsPropExtraContent(type, variation)) cards.Add(type + " " + variation);
			}
		}
		return cards.OrderBy(c => c).ToArray();
	}

	// The player registers for the running event on the open events panel and cures a patient of
	// its first illness goal.
	static void JoinEventAndScore()
	{
		JoinEvent();
		CurePatient(CityEventManager.CurrentEvent.Goals.First(g => g.TargetIllness != IllnessType.None).TargetIllness);
	}

	static void JoinEvent()
	{
		var panel = UIController.Instance.CityEventsPanel;
		panel.ToggleVisibility(true);
		panel.ToggleDefaultDisplay();
		Field<CityEventGoalsPanel>(panel, "EventGoalsPanel").RegisterButtonClicked();
		Assert.True(EngineHost.RunUntil(() => CityEventManager.IsParticipatingInEvent, 10f), "registration not answered");
	}

	// During the event the player gives the booster of its item goal to a doctor from the
	// staff panel: the event score rises by the goal's value, and the server has it when he is back.
	[Fact]
	public void EventItemGoalScoresWhenItsBoosterIsGiven()
	{
		WithServer(server =>
		{
			string device = TestGame.NewDataFolder();
			StartDevice(device, server);
			JoinEvent();
			CityEventGoal goal = CityEventManager.CurrentEvent.Goals.Single(g => g.TargetItem != WarehouseItemType.NONE);
			Warehouse.PlayerWarehouse.AddItem(goal.TargetItem, 1);
			var panel = StaffPanelController.Instance;
			panel.ToggleVisibility(true);
			panel.BoosterSlotClicked();
			Rows<EquipmentUIItem>(panel.EquippableItemsPanel.EquipmentList).First(c => c.ItemType == goal.TargetItem).OnClick();
			panel.EquippableItemsPanel.EquipButtonClicked();
			Assert.Equal(0, Warehouse.PlayerWarehouse.GetItemStocks(goal.TargetItem));
			Assert.Equal(goal.GoalValue, CityEventManager.CurrentEventScore);
			Assert.Equal(1, goal.TimesScored);
			Quit();

			StartDevice(device, server);
			Assert.Equal(goal.GoalValue, CityEventManager.CurrentEventScore);
			Quit();
		});
	}

	// Without the coins for the entry fee the player is not registered and pays nothing.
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

	// Once the event is over, the player's next login brings its ranking reward; the events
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
			panel.ToggleVisibility(true);
			panel.ToggleDefaultDisplay();
			Assert.True(openingElement.isVisible);
			Assert.Equal(gift.GetDisplaySprites().Count, opening.RewardsPanel.RewardsParent.GetComponentsInChildren<RewardsListItem>().Length);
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

	// Leaving the app during a visit closes the visit; back in the app the player is home,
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

	// The trade offer's world button, labelled with its title, opens the blueprint store with the day's offer.
	[Fact]
	public void TradeOfferButtonOpensBlueprintStore()
	{
		StartLocal();
		var button = UnityEngine.Object.FindObjectOfType<WorldButtonTradeOffer>();
		Assert.Equal("Trade Offer", button.ButtonLabel.text);
		button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		var store = UISingleton<BlueprintStoreUIPanel>.Instance;
		Assert.True(store.ContentWindow.isVisible);
		Assert.True(store.MainOfferPanel.isVisible);
		Assert.Equal(BlueprintStore.Instance.ItemPrice.Keys, store.RequiredItems.Where(i => i.gameObject.activeSelf).Select(i => i.ItemType));

		// the store opened again just as the day's offer runs out shows the next day's
		store.ToggleVisibility(false);
		TimeManager.ServerUTC = BlueprintStore.Instance.RefreshTimer.EndTime.AddMinutes(1);
		button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		EngineHost.Step(2);
		Assert.False(BlueprintStore.Instance.RefreshTimer.HasFinished);
		Assert.True(store.MainOfferPanel.isVisible);
		Quit();
	}
}
