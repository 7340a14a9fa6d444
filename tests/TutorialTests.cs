using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
	/// <summary>The player taps a UI object (through the scene's input, which the tutorial gates).</summary>
	internal static void Tap(GameObject go)
	{
		go.GetComponent<Button>().OnPointerClick(new PointerEventData(null));
		EngineHost.Step();
	}

	/// <summary>The player taps the tutorial card's next button until the frame is reached.</summary>
	internal static void TapCardUntil(int frame)
	{
		while (TutorialManager.Instance.CurrentTutorialFrame < frame) Tap(UIController.Instance.TutorialUIController.NextFrameCardButton);
		Assert.Equal(frame, TutorialManager.Instance.CurrentTutorialFrame);
	}

	/// <summary>The player claims the tutorial quest (the quest list's cells are another area's scene parts: the claim goes through the quest's own completion, as the cell's claim button does).</summary>
	internal static void ClaimTutorialQuest()
	{
		Quest quest = QuestManager.ActiveQuests.Single(q => q.ChainType == QuestChainType.TutorialStart);
		Assert.True(quest.CanComplete());
		quest.CompleteQuest();
		EngineHost.Step();
	}

	// A new player's hospital opens in the first guided tutorial, which holds patients back;
	// the player goes through its frames by tapping the card and what the frames point at (the
	// pharmacy, its staff, the hiring list, his new nurse, the quest's claim); after its last frame it
	// ends and the patient-tracking tutorial starts with the first patient. The player follows him,
	// tapping the card and the timer the frame points at over each room: he is always cured, and the
	// cure's tutorial starts (a cure left to chance failed about one run in six).
	[Fact]
	public void FirstTutorialsRunThroughThePlayersTapsUntilTheFirstPatientIsCured()
	{
		TestGame.StartLocal();
		try
		{
			var ui = UIController.Instance;
			Assert.True(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Equal(TutorialManager.FirstTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			Assert.True(ui.TutorialUIController.TutorialMasterTextPanel.activeSelf);
			Assert.False(TutorialActionManager.ArePatientsEnabled());

			TapCardUntil(7);
			Assert.False(ui.TutorialUIController.NextFrameCardButton.activeSelf);   // the frame points at the pharmacy
			Room pharmacy = RoomManager.GetPlacedRoomsOfType(RoomType.Pharmacy)[0];
			GameController.Instance.DetailsTapped(pharmacy);
			UIController.Instance.UpdateUIState();
			Assert.Equal(8, TutorialManager.Instance.CurrentTutorialFrame);

			Tap(ui.RoomUIController.StaffButton);
			Assert.Equal(9, TutorialManager.Instance.CurrentTutorialFrame);
			Tap(ui.RoomStaffUIController.transform.Find("HireButton").gameObject);
			Assert.Equal(10, TutorialManager.Instance.CurrentTutorialFrame);
			Transform candidates = ui.StaffHiringUIController.HiringListParentPanel.transform;
			Tap(candidates.GetChild(0).gameObject);
			Tap(ui.StaffHiringUIController.StaffSelectedPanel.transform.Find("HireButton").gameObject);
			Assert.Equal(11, TutorialManager.Instance.CurrentTutorialFrame);
			Tap(ui.RoomStaffUIController.StaffButtonsParent.transform.GetChild(0).gameObject);
			Assert.Equal(12, TutorialManager.Instance.CurrentTutorialFrame);
			Assert.Equal(PersonType.Nurse, pharmacy.CurrentDoctor.PersonType);

			TapCardUntil(15);
			ClaimTutorialQuest();
			Assert.Equal(16, TutorialManager.Instance.CurrentTutorialFrame);
			int patients = PersonManager.PatientsInHospital.Count;
			Tap(ui.TutorialUIController.NextFrameCardButton);
			EngineHost.Step();
			Assert.True(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Equal(TutorialManager.TrackPatientTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			Assert.Equal(0, TutorialManager.Instance.CurrentTutorialFrame);
			Assert.Equal(patients + 1, PersonManager.PatientsInHospital.Count);
			Assert.Equal(IllnessType.CommonCold, PersonManager.PatientsInHospital[patients].Illness.IllnessType);

			Assert.True(EngineHost.RunUntil(() =>
			{
				InstantTimeDisplay timer = Object.FindObjectsOfType<InstantTimeDisplay>().FirstOrDefault(d => d.gameObject.activeInHierarchy);
				if (ui.TutorialUIController.NextFrameCardButton.activeSelf) Tap(ui.TutorialUIController.NextFrameCardButton);
				else if (timer != null && TutorialManager.Instance.GetWorldPointerPosition() != Vector3.zero)
				{
					Tap(timer.SmallDisplayBar.gameObject);
					Tap(timer.LargeDisplayBar.gameObject);
				}
				return TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.ClaimCurePatientRewardsTutorial;
			}, 120), "the first patient's tutorial did not hand on");
		}
		finally { TestGame.Quit(); }
	}

	// A player who leaves the first tutorial at the frame pointing at the pharmacy's staff panel
	// comes back at that frame, the panel open, and goes on by tapping its hire button.
	[Fact]
	public void TutorialResumesAtTheFrameThePlayerLeft()
	{
		string data = TestGame.NewDataFolder();
		TestGame.StartLocal(data);
		TapCardUntil(7);
		GameController.Instance.DetailsTapped(RoomManager.GetPlacedRoomsOfType(RoomType.Pharmacy)[0]);
		UIController.Instance.UpdateUIState();
		Tap(UIController.Instance.RoomUIController.StaffButton);
		TestGame.Quit();
		TestGame.StartLocal(data);
		try
		{
			Assert.True(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Equal(TutorialManager.FirstTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			Assert.Equal(9, TutorialManager.Instance.CurrentTutorialFrame);
			Tap(UIController.Instance.RoomStaffUIController.transform.Find("HireButton").gameObject);
			Assert.Equal(10, TutorialManager.Instance.CurrentTutorialFrame);
		}
		finally { TestGame.Quit(); }
	}

	// The helicopter unlocking (the player reaching its level) starts the VIP tutorial on the VIP it
	// flies in, once; the card ends it and the hospital plays on.
	[Fact]
	public void HelicopterUnlockStartsTheVipTutorialOnce()
	{
		TestGame.StartLocal();
		try
		{
			TutorialManager.Instance.SkipAllTutorials();
			SpecialPatientTests.ReachLevel(HossimSettings.HelicopterUnlockLevel - 1);
			Assert.False(TutorialManager.Instance.IsGuidedTutorialActive);
			SpecialPatientTests.ReachLevel(HossimSettings.HelicopterUnlockLevel);
			EngineHost.Step();
			Assert.True(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Equal(TutorialManager.VipTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			Assert.Single(PersonManager.VipPatientsInHospital);

			TapCardUntil(1);
			Tap(UIController.Instance.TutorialUIController.NextFrameCardButton);
			Assert.False(TutorialManager.Instance.IsGuidedTutorialActive);
			SpecialPatientTests.ReachLevel(HossimSettings.HelicopterUnlockLevel + 1);
			EngineHost.Step();
			Assert.False(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Single(PersonManager.VipPatientsInHospital);
		}
		finally { TestGame.Quit(); }
	}

	// After the give-cures tutorial, the first special patient an ambulance brings in starts the
	// manual cure tutorial on him, and he stays while it runs. With no GP (the player stored it), the
	// cough check he is sent to is done at once, and the tutorial goes on to its last frame. There the
	// check picked for his next symptom, which no room can take, is the decision that ends it.
	[Fact]
	public void FirstSpecialPatientRunsTheManualCureTutorial()
	{
		TestGame.StartLocal();
		try
		{
			TutorialManager.Instance.SkipTutorialUpTo(TutorialManager.ManualCureTutorial);
			SpecialPatientTests.ReachLevel(HossimSettings.AmbulanceUnlockLevel);
			EngineHost.Step();
			GameController.Instance.DetailsTapped(RoomManager.GetPlacedRoomsOfType(RoomType.GP).Single());
			UIController.Instance.RoomUIController.StoreButtonClicked();
			Assert.False(TutorialManager.Instance.IsGuidedTutorialActive);
			SpecialPatientGenerator.GetGenerator(PatientClass.Special).SendSpecialRequest(0);
			SpecialPatientTests.Wait(SpecialPatientGenerator.GetPatientCollectionTime(null) + 1);
			Patient patient = PersonManager.SpecialPatientsInHospital.Single();
			Assert.True(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Equal(TutorialManager.ManualCureTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			Assert.False(TutorialActionManager.ShouldSpecialPatientLeaveHospital(patient));

			TapCardUntil(2);
			Assert.Same(patient, GameController.Instance.CurrentPerson);   // the frame shows him
			Tap(UIController.Instance.PatientInfoController.ManualCureButton);
			Assert.Equal(3, TutorialManager.Instance.CurrentTutorialFrame);

			TapCardUntil(10);
			ManualCureBodyNode cough = UIController.Instance.ManualCureUIController.BodyPanel.BodyNodes[0];
			string check = TreatmentManager.GetTreatmentName(TreatmentType.Cough);
			Tap(cough.TreatmentButtons.Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text == check).gameObject);
			Assert.Equal(11, TutorialManager.Instance.CurrentTutorialFrame);
			Assert.Equal(check, cough.SymptomText.text);
			TapCardUntil(TutorialManager.Instance.GetTutorialLength(TutorialManager.ManualCureTutorial) - 1);
			Tap(UIController.Instance.ManualCureUIController.BodyPanel.BodyNodes[1].TreatmentButtons[0].gameObject);
			Assert.False(TutorialManager.Instance.IsGuidedTutorialActive);
			Assert.Equal(TutorialManager.ResearchTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			Assert.True(TutorialActionManager.ShouldSpecialPatientLeaveHospital(patient));
		}
		finally { TestGame.Quit(); }
	}

	/// <summary>After the tea's research the player uses the tea in the mass cure (its slot, the tea equipped, used) and taps the pharma factory's button, which ends the research tutorial.</summary>
	static void UseTheTeaUntilTheResearchTutorialEnds()
	{
		var ui = UIController.Instance;
		TapCardUntil(23);
		Tap(ui.PatientMassCureController.WorldButton);
		var overview = ui.PatientMassCureController.PatientOverviewUIController;
		Tap(overview.InstantBoosterSlotItem.gameObject);
		Tap(overview.BoosterSelectionList.transform.Find("EquipButton").gameObject);
		Tap(overview.transform.Find("UseButton").gameObject);
		Assert.Equal(0, Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Craft_BoosterTea));
		TapCardUntil(28);
		Tap(ui.CraftingUIController.WorldCraftingButton);
		Assert.False(TutorialManager.Instance.IsGuidedTutorialActive);
	}

	// A player who leaves the research tutorial while the tea's research runs comes back at the frame
	// of its instant finish, the tea's info panel showing the research, and ends the tutorial paid once.
	[Fact]
	public void ResearchTutorialLeftDuringTheResearchResumesAtItsInstantFinish()
	{
		string data = TestGame.NewDataFolder();
		TestGame.StartLocal(data);
		SpecialPatientTests.ReachLevel(12);
		TutorialManager.Instance.SkipTutorialUpTo(TutorialManager.ResearchTutorial);
		GameObject lab = UIController.Instance.ResearchUIController.WorldResearchButton;
		long money = PlayerProfile.CurrentPlayer.Money;
		Tap(lab);
		TapCardUntil(1);
		Tap(lab);
		TapCardUntil(3);
		Tap(Object.FindObjectsOfType<ResearchTreeListItem>().Single(n => n.ResearchType == TutorialManager.ResearchTutorialItem).gameObject);
		TapCardUntil(5);
		Tap(Object.FindObjectOfType<ResearchItemInfoPanel>().ResearchButton);
		Assert.True(ResearchCraftManager.Instance.IsResearchUnderway());
		TestGame.Quit();
		TestGame.StartLocal(data);
		try
		{
			Assert.Equal(6, TutorialManager.Instance.CurrentTutorialFrame);
			Tap(Object.FindObjectOfType<ResearchItemInfoPanel>().transform.Find("InstantButton").gameObject);
			Assert.True(ResearchCraftManager.Instance.IsRecipeDiscovered(TutorialManager.ResearchTutorialItem));
			Assert.Equal(money, PlayerProfile.CurrentPlayer.Money);
			UseTheTeaUntilTheResearchTutorialEnds();
		}
		finally { TestGame.Quit(); }
	}

	// At level 12 the lab's button starts the research tutorial and pays the booster tea's research;
	// the player taps what the frames point at: the lab (he leaves and comes back to it), the tea's
	// node, research, the instant finish, the mass cure (the tea used), the pharma factory's button.
	// The tutorial ends with the tea researched, and the lab's button pays nothing again.
	[Fact]
	public void ResearchTutorialResearchesTheTeaAndPaysOnce()
	{
		string data = TestGame.NewDataFolder();
		TestGame.StartLocal(data);
		SpecialPatientTests.ReachLevel(12);
		TutorialManager.Instance.SkipTutorialUpTo(TutorialManager.ResearchTutorial);   // the VIP tutorial done too
		GameObject lab = UIController.Instance.ResearchUIController.WorldResearchButton;
		var tea = ResearchCraftType.Research_BoosterTea;
		long money = PlayerProfile.CurrentPlayer.Money;
		Tap(lab);
		Assert.Equal(TutorialManager.ResearchTutorial, TutorialManager.Instance.CurrentTutorialIndex);
		Assert.Equal(money + CraftingDefinition.GetResearchUnlockPrice(tea, 0), PlayerProfile.CurrentPlayer.Money);
		TapCardUntil(1);
		Tap(lab);
		TestGame.Quit();
		TestGame.StartLocal(data);
		try
		{
			var ui = UIController.Instance;
			lab = ui.ResearchUIController.WorldResearchButton;
			Assert.Equal(TutorialManager.ResearchTutorial, TutorialManager.Instance.CurrentTutorialIndex);
			TapCardUntil(3);
			Tap(Object.FindObjectsOfType<ResearchTreeListItem>().Single(n => n.ResearchType == tea).gameObject);
			TapCardUntil(5);
			var info = Object.FindObjectOfType<ResearchItemInfoPanel>();
			Tap(info.ResearchButton);
			Tap(info.transform.Find("InstantButton").gameObject);
			Assert.True(ResearchCraftManager.Instance.IsRecipeDiscovered(tea));
			Assert.Equal(money, PlayerProfile.CurrentPlayer.Money);

			UseTheTeaUntilTheResearchTutorialEnds();

			money = PlayerProfile.CurrentPlayer.Money;
			Tap(lab);
			Assert.Equal(money, PlayerProfile.CurrentPlayer.Money);
			Assert.False(TutorialManager.Instance.IsGuidedTutorialActive);
		}
		finally { TestGame.Quit(); }
	}
}
