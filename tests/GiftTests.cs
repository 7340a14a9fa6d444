using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class GiftTests
{
	// A returning player (past the tutorial) whose last run was `daysAgo` days ago starts the next run.
	// Each run is a new process on a device: the streak manager starts empty and loads the saved streak.
	static void PlayAgainAfterDays(int daysAgo)
	{
		string folder = TestGame.NewDataFolder();
		var instance = typeof(DailyLoginManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
		instance.SetValue(null, null);
		TestGame.StartLocal(folder);
		TutorialManager.Instance.SkipAllTutorials();
		DailyLoginManager.Instance.LastStreakDayOfYear = TimeManager.Now.AddDays(-daysAgo).DayOfYear;
		TestGame.Quit();
		instance.SetValue(null, null);
		TestGame.StartLocal(folder);
	}

	// Logging in on the next day makes the first streak reward claimable; closing the welcome
	// dialog opens the streak panel, whose claim button grants it once.
	[Fact]
	public void NextDayLoginStreakRewardIsClaimedOnce()
	{
		PlayAgainAfterDays(1);
		var login = DailyLoginManager.Instance;
		Assert.Equal(1, login.DailyStreakLength);
		Assert.True(login.IsRewardAvailableForClaiming);

		UIController.Instance.WelcomeUIController.CloseButtonClicked();
		var panel = UIController.Instance.DailyStreakUIPanel;
		Assert.True(panel.GetComponent<DoozyUI.UIElement>().isVisible);
		int boxes = GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Basic);
		panel.ClaimButtonClicked();
		panel.ClaimButtonClicked();
		Assert.Equal(boxes + 1, GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Basic));
		Assert.False(login.IsRewardAvailableForClaiming);
		TestGame.Quit();
	}

	// Days missed beyond the streak jokers start the streak over.
	[Fact]
	public void MissingMoreDaysThanJokersResetsTheStreak()
	{
		PlayAgainAfterDays(HossimSettings.Jokers_max_available + 2);
		Assert.Equal(1, DailyLoginManager.Instance.DailyStreakLength);
		Assert.Empty(DailyLoginManager.Instance.JokersUsed);
		TestGame.Quit();
	}

	// Opening a held basic box on the gift box panel shows its rewards; confirming grants them
	// and uses up the box. A box the player does not hold does not open.
	[Fact]
	public void OpeningGiftBoxGrantsItsRewardsAndUsesItUp()
	{
		TestGame.StartLocal();
		TutorialManager.Instance.SkipAllTutorials();
		GiftManager.Instance.AddGiftBox(GiftBoxType.Basic);
		UIController.Instance.MainUIController.OpenGiftBoxWindow();
		var ui = UISingleton<GiftBoxUIController>.Instance;

		ui.WhiteTicketsItem.OnClickOpen();   // an epic box
		Assert.False(ui.GiftRewardsPanel.isVisible);

		ui.RedTicketsItem.OnClickOpen();
		Assert.True(ui.GiftRewardsPanel.isVisible);
		var rewards = ui.RewardItems.Where(c => c.gameObject.activeSelf).Select(c => c.Package.Rewards).ToList();
		Assert.Equal(GiftManager.GetGiftBoxItemsCount(GiftBoxType.Basic), rewards.Count);
		var player = PlayerProfile.CurrentPlayer;
		long money = player.Money + rewards.Sum(r => r.MoneyReward), diamonds = player.PremiumMoney + rewards.Sum(r => r.PremiumMoneyReward);
		int items = Warehouse.PlayerWarehouse.GetStoredItemsCount() + rewards.Sum(r => r.ItemCount);
		EngineHost.Step(2);
		Assert.True(ui.ConfirmRewardButton.gameObject.activeSelf);
		ui.ConfirmRewardsButtonClicked();

		Assert.Equal(money, player.Money);
		Assert.Equal(diamonds, player.PremiumMoney);
		Assert.Equal(items, Warehouse.PlayerWarehouse.GetStoredItemsCount());
		Assert.Equal(0, GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Basic));

		// with no recipe discovered a super box leaves out its crafted cure, and still gives super rewards: never coins
		Assert.Empty(ResearchCraftManager.Instance.DiscoveredRecipes);
		for (int i = 0; i < 30; i++) Assert.All(GiftManager.Instance.GetGiftBoxRewards(GiftBoxType.Super), r => Assert.Equal(0, r.Rewards.MoneyReward));
		TestGame.Quit();
	}

	// A gift the support team leaves for the player on the server is claimed as the hospital
	// loads; a city event's reward gift is claimed when the player opens it. Each claim tells the server,
	// so neither is given again.
	[Fact]
	public void SupportGiftFromServerIsClaimedOnceAtLogin()
	{
		int port = TestGame.FreePort();
		string serverFolder = TestGame.NewDataFolder(), folder = TestGame.NewDataFolder();
		var server = Program.Start(port, serverFolder);
		TestGame.Start(folder, "127.0.0.1:" + port, true);
		long diamonds = PlayerProfile.CurrentPlayer.PremiumMoney;
		TestGame.Quit();
		server.Stop();

		string file = Path.Combine(serverFolder, "players", "1.json");
		var record = JObject.Parse(File.ReadAllText(file));
		((JArray)record["Gifts"]).Add(JObject.FromObject(new { id = 7, money = 300, premium_money = 4, gift_boxes = new[] { 2 }, event_id = -1 }));
		((JArray)record["Gifts"]).Add(JObject.FromObject(new { id = 8, premium_money = 6, event_id = 3 }));   // a city event's reward
		File.WriteAllText(file, record.ToString());
		server = Program.Start(port, serverFolder);
		try
		{
			TestGame.Start(folder, "127.0.0.1:" + port, true);
			Assert.Equal(diamonds + 4, PlayerProfile.CurrentPlayer.PremiumMoney);
			Assert.Equal(1, GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Super));
			Assert.True(EngineHost.RunUntil(() => !File.ReadAllText(file).Contains("\"premium_money\": 4"), 10f), "the server still holds the gift");

			// the event reward waits for the player to open it on the city events panel
			var events = UIController.Instance.CityEventsPanel;
			var opening = (CityEventRewardsOpeningPanel)typeof(CityEventPanel).GetField("RewardsOpeningPanel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(events);
			events.Refresh();
			Assert.True(opening.GetComponent<DoozyUI.UIElement>().isVisible);
			opening.OnConfirmButtonClick();
			Assert.Equal(diamonds + 10, PlayerProfile.CurrentPlayer.PremiumMoney);
			Assert.True(EngineHost.RunUntil(() => !File.ReadAllText(file).Contains("\"premium_money\": 6"), 10f), "the server still holds the event reward");
			TestGame.Quit();

			TestGame.Start(folder, "127.0.0.1:" + port, true);
			Assert.Equal(diamonds + 10, PlayerProfile.CurrentPlayer.PremiumMoney);
			Assert.Equal(1, GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Super));
			TestGame.Quit();
		}
		finally { server.Stop(); }
	}
}
