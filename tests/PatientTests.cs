using System;
using System.Linq;
using HardCodeLab;
using UnityEngine;
using Xunit;

public class PatientTests
{
	/// <summary>The player has been through the tutorials (the scene's nine), skipped as the game skips them.</summary>
	internal static void SkipTutorials()
	{
		var tm = TutorialMaster.tutorial.tmObject;
		while (tm.myTutorials.Count < 9) tm.myTutorials.Add(new TutorialMasterScript.tutorialClass());
		TutorialManager.Instance.SkipAllTutorials();
		TutorialManager.Instance.LevelPlayerForTutorialSkip();
		EngineHost.Step();
	}

	/// <summary>Steps the loop until the condition holds, the game clock (TimeManager, the device's clock) keeping pace with the frames.</summary>
	internal static bool PlayUntil(Func<bool> condition, float maxSeconds)
	{
		float end = Time.time + maxSeconds;
		while (!condition())
		{
			if (Time.time >= end) return false;
			TimeManager.ServerUTC = TimeManager.Now.AddSeconds(EngineHost.FrameDelta);
			EngineHost.Step();
		}
		return true;
	}

	static int CuredCount()
	{
		return PlayerStatsManager.GetAllStats().Values.Sum(s => s.PatientsCured);
	}

	// Job 7: a generated patient checks in at the reception, is diagnosed at the GP, treated at the
	// pharmacy and cured; the player gets the exp, and a room's takings when he taps it.
	[Fact]
	public void GeneratedPatientIsDiagnosedTreatedAndCured()
	{
		TestGame.StartLocal();
		SkipTutorials();
		StaffTests.HireAndAssign(RoomType.Pharmacy);
		Room gp = RoomManager.PlacedRooms.First(r => r.RoomType == RoomType.GP);
		var player = PlayerProfile.CurrentPlayer;
		long exp = player.Experience;

		Assert.True(PlayUntil(() => CuredCount() > 0, 600), "no patient was cured");
		Assert.True(player.Experience >= exp + 10, "no exp for the cure");
		Assert.True(PlayUntil(gp.ShouldDisplayMoneyNotification, 300), "the GP took no money");
		int takings = gp.StoredMoney;
		long money = player.Money;
		GameController.Instance.DetailsTapped(gp);
		Assert.Equal(money + takings, player.Money);
		Assert.Equal(0, gp.StoredMoney);
		TestGame.Quit();
	}

	// Job 7: with nobody in the pharmacy a diagnosed patient is blocked, waiting for that room; once a
	// nurse works there the blocker lifts and he goes on to his treatment.
	[Fact]
	public void PatientBlockedForMissingRoomGoesOnWhenItIsStaffed()
	{
		TestGame.StartLocal();
		SkipTutorials();
		Patient blocked = null;
		Assert.True(PlayUntil(() => (blocked = PatientBlockerManager.Instance.BlockedPatients.FirstOrDefault()) != null, 300));
		Assert.Equal(RoomType.Pharmacy, ((PatientSpecificRoomBlocker)blocked.CurrentBlocker).requiredRoomType);
		Assert.Equal(0, CuredCount());

		StaffTests.HireAndAssign(RoomType.Pharmacy);
		Assert.True(PlayUntil(() => blocked.VisitedRooms.Contains(RoomType.Pharmacy), 300), "the blocked patient was not treated");
		Assert.DoesNotContain(blocked, PatientBlockerManager.Instance.BlockedPatients);
		TestGame.Quit();
	}

	// Job 7 (needs): at the reputation where patients expect drinks, a waiting patient walks to the
	// player's vending machine, pays for a drink there, and his drinks need is met with a happy thought.
	[Fact]
	public void PatientWithDrinksNeedBuysFromVendingMachine()
	{
		TestGame.StartLocal();
		SkipTutorials();
		var player = PlayerProfile.CurrentPlayer;
		player.ReceiveExp(HossimSettings.PlayerLevels[3] - player.Experience);
		player.ReceiveReputation(60 - player.Reputation);
		EngineHost.Step();
		StaffTests.HireAndAssign(RoomType.Pharmacy);
		Assert.True(GameController.Instance.BuyNewProp(PropType.VendingMachine, PropDefinition.VendingMachineDrinks));
		Assert.True(GameController.Instance.PlaceCurrentItem());
		Prop machine = PropManager.GetPlacedPropsOfType(PropType.VendingMachine).Single();

		Assert.True(PlayUntil(() => machine.StoredMoney > 0, 300), "nobody bought a drink");
		Assert.Contains(PersonManager.PatientsInHospital, p => p.IsNeedSatedSuccessfully(PatientNeedType.Drinks) && p.PatientThoughts.Contains(ThoughtType.Drink));
		TestGame.Quit();
	}
}
