using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class QuestTests
{

	static Quest Active(QuestChainType chain, int index = 0)
	{
		return QuestManager.ActiveQuests.FirstOrDefault(q => q.ChainType == chain && q.ChainIndex == index);
	}

	// The player opens the quest panel, which lists the quests of the tab it opens on, and taps a
	// category tab; its list cells, one per quest shown.
	static QuestListItem[] OpenQuestTab(QuestChainCategoryType category)
	{
		var ui = UIController.Instance.QuestUIController;
		ui.ToggleVisibility(true);
		Assert.NotEmpty(ui.QuestList.GetComponentsInChildren<QuestListItem>());
		ui.OnCategoryButtonClick(category);
		return ui.QuestList.GetComponentsInChildren<QuestListItem>();
	}

	static QuestListItem CellOf(QuestListItem[] cells, Quest quest)
	{
		return cells.Single(c => ReferenceEquals(typeof(QuestListItem).GetField("quest", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c), quest));
	}

	// Placing a bench completes the first main quest's goal; claiming it on the quest
	// panel grants its reward through QuestManager and starts the next quest of the chain. Before the
	// goal is met the claim does nothing.
	[Fact]
	public void PlacingBenchCompletesMainQuestAndClaimGrantsReward()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		player.ReceiveExp(HossimSettings.PlayerLevels[0]); // benches unlock at the second level
		var quest = Active(QuestChainType.GeneralMain);
		long money = player.Money, exp = player.Experience;
		var cell = CellOf(OpenQuestTab(QuestChainCategoryType.GeneralTasks), quest);
		cell.CompleteQuestButtonClicked();
		Assert.False(QuestManager.IsQuestCompleted(quest));
		Assert.Equal(exp, player.Experience);

		Assert.True(GameController.Instance.BuyNewProp(PropType.WaitingBench, 0));
		Assert.True(GameController.Instance.PlaceCurrentItem());
		money = player.Money;
		exp = player.Experience;
		Assert.True(quest.CanComplete());
		cell.CompleteQuestButtonClicked();

		Assert.Equal(money + quest.Rewards.MoneyReward, player.Money);
		Assert.Equal(exp + quest.Rewards.ExpReward, player.Experience);
		Assert.True(QuestManager.IsQuestCompleted(quest));
		Assert.DoesNotContain(quest, QuestManager.ActiveQuests);
		Assert.NotNull(Active(QuestChainType.GeneralMain, 1));

		// the main chain's quest 6 done starts the apply booster tutorial quest, and the ambulance's
		// level still starts the ambulance tutorial quest
		for (int i = 1; i <= 6; i++) Active(QuestChainType.GeneralMain, i).CompleteQuest();
		Assert.NotNull(Active(QuestChainType.TutorialApplyBooster));
		SpecialPatientTests.ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		Assert.NotNull(Active(QuestChainType.TutorialAmbulance));
		TestGame.Quit();

		// a new hospital started after this one closed, in the same run, starts its tutorial quests again
		TestGame.StartLocal();
		SpecialPatientTests.ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		Assert.NotNull(Active(QuestChainType.TutorialAmbulance));
		TestGame.Quit();
	}

	// The next run keeps the claimed quest done, the chain's next quest active and the progress
	// counted so far on a quest that counts events.
	[Fact]
	public void QuestProgressIsKeptForTheNextRun()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		PlayerProfile.CurrentPlayer.ReceiveExp(HossimSettings.PlayerLevels[0]);
		GameController.Instance.BuyNewProp(PropType.WaitingBench, 0);
		GameController.Instance.PlaceCurrentItem();
		Active(QuestChainType.GeneralMain).CompleteQuest();
		QuestManager.PatientGivenCures();   // two special requests met since the quest started
		QuestManager.PatientGivenCures();
		TestGame.Quit();

		TestGame.StartLocal(folder);
		Assert.True(QuestManager.IsQuestCompleted(new Quest(QuestChain.GetQuestChain(QuestChainType.GeneralMain).GetQuestDefinition(0))));
		Assert.Null(Active(QuestChainType.GeneralMain, 0));
		Assert.Equal(2, Active(QuestChainType.GeneralMain, 1).QuestGoals[0].CurrentValue);
		TestGame.Quit();
	}

	// A claimed daily quest stays done for the day and the daily challenge reward stays locked
	// until every daily quest is done; at the daily reset time the loop hands out fresh daily quests.
	[Fact]
	public void DailyQuestsRenewAtTheResetTime()
	{
		TestGame.StartLocal();
		var quest = Active(QuestChainType.DailyIncreaseRep);
		PlayerProfile.CurrentPlayer.ReceiveReputation(quest.QuestGoals[0].TargetGoal);
		var cells = OpenQuestTab(QuestChainCategoryType.Daily);
		CellOf(cells, quest).CompleteQuestButtonClicked();
		Assert.True(QuestManager.IsQuestCompleted(quest));

		int superBoxes = GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Super);
		UIController.Instance.QuestUIController.OnDailyChallengeClaimClick();
		Assert.Equal(superBoxes, GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Super));

		TimeManager.ServerUTC = QuestManager.DailyQuestTimer.EndTime.AddMinutes(1);
		EngineHost.Step(2);
		var renewed = Active(QuestChainType.DailyIncreaseRep);
		Assert.NotSame(quest, renewed);
		Assert.False(renewed.CanComplete());
		Assert.Null(QuestManager.GetCompletedQuests(QuestChainType.DailyIncreaseRep).FirstOrDefault());
		Assert.True(QuestManager.DailyQuestTimer.EndTime > TimeManager.Now);
		TestGame.Quit();
	}

	// Placing benches reaches the first level of the benches achievement, which is reported to
	// the platform; its achievement quest pays its diamonds and the next one aims at the next level.
	[Fact]
	public void BenchAchievementUnlocksAndItsQuestPaysDiamonds()
	{
		TestGame.StartLocal();
		PlayerProfile.CurrentPlayer.ReceiveExp(HossimSettings.PlayerLevels[0]);
		var quest = Active(QuestChainType.AchievementPlaceBenches);
		var levels = AchievementDefinition.GetDefinition(AchievementType.PlaceBenches).AchievementLevels;
		for (int i = 0; i < levels[0].TargetAmount; i++)
		{
			Assert.True(GameController.Instance.BuyNewProp(PropType.WaitingBench, 0));
			Assert.True(GameController.Instance.PlaceCurrentItem());
		}
		Assert.Equal(0, AchievementsManager.Instance.AchievementsStates[AchievementType.PlaceBenches].LastUnlockIndex);

		long diamonds = PlayerProfile.CurrentPlayer.PremiumMoney;
		var cells = OpenQuestTab(QuestChainCategoryType.Achievements);
		CellOf(cells, quest).CompleteQuestButtonClicked();
		Assert.Equal(diamonds + quest.Rewards.PremiumMoneyReward, PlayerProfile.CurrentPlayer.PremiumMoney);
		Assert.Equal(levels[1].TargetAmount, Active(QuestChainType.AchievementPlaceBenches, 1).QuestGoals[0].TargetGoal);
		TestGame.Quit();
	}

	// Buying a region of blocks counts for the expand-hospital achievement, so its first
	// achievement quest can be claimed.
	[Fact]
	public void BuyingBlockRegionCountsForTheExpandAchievement()
	{
		TestGame.StartLocal();
		var blocks = BlockManager.Instance;
		int region = Enumerable.Range(0, BlockManager.GridRegionsCount).First(blocks.IsRegionEnabled);
		Assert.False(Active(QuestChainType.AchievementExpandHospital).CanComplete());
		Assert.True(blocks.PurchaseBlockRegion(region, false));   // paid through the advisor dialog
		Assert.Equal(1, AchievementsManager.Instance.GetProgress(AchievementType.ExpandHospital));
		Assert.True(Active(QuestChainType.AchievementExpandHospital).CanComplete());
		TestGame.Quit();
	}
}
