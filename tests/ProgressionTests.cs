using DoozyUI;
using Xunit;

public class ProgressionTests
{
	// The rooms and props that unlock at a level, and the unlock cards a panel shows.
	static int Unlocks(int level)
	{
		return RoomDefinition.GetRoomsWhichUnlockAtLevel(level).Count + PropDefinition.GetPropsWhichUnlockAtLevel(level).Count;
	}

	static int ShownCards(UnityEngine.GameObject panel)
	{
		return panel.GetComponentsInChildren<SimpleItemDisplayCard>().Length;
	}

	// Experience past the level's need levels the player up and pops up the new level; the
	// level dialog shows it, each with the rooms and props the level unlocks. Reputation past a reputation
	// level pops that level up with the needs it expects and brings a basic gift box; the reputation dialog shows the new level,
	// the next one and the needs it expects.
	[Fact]
	public void LevelAndReputationLevelUpsShowTheirDialogsAndRewards()
	{
		TestGame.StartLocal();
		TutorialManager.Instance.SkipAllTutorials();
		var player = PlayerProfile.CurrentPlayer;
		var ui = UIController.Instance;

		player.ReceiveExp(HossimSettings.PlayerLevels[0]);
		Assert.Equal(1, player.Level);
		Assert.True(ui.LevelUpUIController.GetComponent<UIElement>().isVisible);
		Assert.Equal("2", ui.LevelUpUIController.LevelText.text);
		Assert.True(ui.LevelUpUIController.UnlocksTitleText.gameObject.activeSelf);
		Assert.Equal(Unlocks(1), ShownCards(ui.LevelUpUIController.UnlocksPanel));
		ui.LevelUpUIController.ContinueButtonClicked();
		ui.MainUIController.PlayerLevelDialogClicked();
		var level = UISingleton<PlayerLevelDialog>.Instance;
		Assert.Contains(">2<", level.CurrentLevelText.text);
		Assert.Equal("3", level.NextLevelText.text);
		Assert.Equal(Unlocks(2), ShownCards(level.NextLevelUnlocksPanel));

		int boxes = GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Basic);
		var second = PlayerReputationManager.GetPlayerNextReputationLevel(0);
		player.ReceiveReputation(second.RequiredReputation);
		Assert.Equal(boxes + 1, GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Basic));
		Assert.True(ui.ReputationLevelUpUIController.GetComponent<UIElement>().isVisible);
		Assert.Contains(second.Name, ui.ReputationLevelUpUIController.LevelNameText.text);
		Assert.NotEmpty(ui.ReputationLevelUpUIController.ExpectationsParent.GetComponentsInChildren<PatientNeedCard>());
		ui.MainUIController.ReputationLevelDialogClicked();
		var dialog = UISingleton<ReputationLevelDialog>.Instance;
		Assert.Contains(second.Name, dialog.CurrentLevelName.text);
		Assert.Contains(PlayerReputationManager.GetPlayerNextReputationLevel(player.Reputation).Name, dialog.NextLevelName.text);
		Assert.NotEmpty(dialog.RepExpectationsParent.GetComponentsInChildren<PatientNeedCard>());   // the needs the level expects
		TestGame.Quit();
	}

	// Reputation lost never takes the hospital below the reputation level it has reached.
	[Fact]
	public void ReputationLossStopsAtTheReachedLevel()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		int floor = PlayerReputationManager.GetPlayerNextReputationLevel(0).RequiredReputation;
		player.ReceiveReputation(floor + 2);
		player.ReceiveReputation(-3);
		Assert.Equal(floor + 2, player.Reputation);
		player.ReceiveReputation(-2);
		Assert.Equal(floor, player.Reputation);
		TestGame.Quit();
	}

	// The reputation dialog's happy-patients gift is claimable only once enough patients left
	// happily cured; claiming gives a basic box and starts the count over.
	[Fact]
	public void HappyPatientsGiftNeedsEnoughHappyCures()
	{
		TestGame.StartLocal();
		TutorialManager.Instance.SkipAllTutorials();
		UIController.Instance.MainUIController.ReputationLevelDialogClicked();
		var dialog = UISingleton<ReputationLevelDialog>.Instance;
		var gifts = GiftManager.Instance;
		int boxes = gifts.GetGiftBoxCount(GiftBoxType.Basic), needed = GiftManager.GetRequiredHappyPatientsForGift(0);

		gifts.HappilyCuredPatients = needed - 1;
		dialog.ClaimHappyPatientsRewardClick();
		Assert.Equal(boxes, gifts.GetGiftBoxCount(GiftBoxType.Basic));

		gifts.HappilyCuredPatients = needed;   // the patients' part: one more happily cured
		dialog.RefreshHappyPatientsText();
		Assert.Contains(needed + " / " + needed, dialog.HappyPatientsForRewardHeadline.text);
		dialog.ClaimHappyPatientsRewardClick();
		Assert.Equal(boxes + 1, gifts.GetGiftBoxCount(GiftBoxType.Basic));
		Assert.Equal(0, gifts.HappilyCuredPatients);
		TestGame.Quit();
	}
}
