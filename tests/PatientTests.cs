using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PatientTests
{
	/// <summary>The player has been through the tutorials, skipped as the game skips them, with the level that gives.</summary>
	internal static void SkipTutorials()
	{
		SpecialPatientTests.SkipTutorials();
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

	// A generated patient checks in at the reception, is diagnosed at the GP, treated at the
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

	// With nobody in the pharmacy a diagnosed patient is blocked, waiting for that room; once a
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

	// At the reputation where patients expect drinks, a patient's panel shows the needs
	// he expects; a waiting patient walks to the player's vending machine, pays for a drink there, and
	// his drinks need is met with a happy thought.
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

		Patient drinker = null;
		Assert.True(PlayUntil(() => (drinker = PersonManager.PatientsInHospital.FirstOrDefault(p => p.IsNeedExpected(PatientNeedType.Drinks))) != null, 300));
		GameController.Instance.DetailsTapped(drinker);   // his panel shows a card for each need he expects
		UIController.Instance.UpdateUIState();
		var cards = UIController.Instance.PatientInfoController.NeedCardsParent.GetComponentsInChildren<PatientNeedCard>();
		Assert.Equal(EnumUtil.GetValues<PatientNeedType>().Count(drinker.IsNeedExpected), cards.Length);
		GameController.Instance.RevertToIdle();

		Assert.True(PlayUntil(() => machine.StoredMoney > 0, 300), "nobody bought a drink");
		Assert.Contains(PersonManager.PatientsInHospital, p => p.IsNeedSatedSuccessfully(PatientNeedType.Drinks) && p.PatientThoughts.Contains(ThoughtType.Drink));
		TestGame.Quit();
	}

	// With people waiting for a room, the player taps the room, opens its queue from
	// the room panel and drags the second in line onto the first place: he goes first.
	[Fact]
	public void PlayerDragsAPatientToTheFrontOfARoomsQueue()
	{
		TestGame.StartLocal();
		SkipTutorials();
		Room room = null;
		Assert.True(PlayUntil(() => (room = RoomManager.PlacedRooms.FirstOrDefault(r => r.PersonQueue.Count >= 2)) != null, 600), "nobody queued");
		Person first = room.PersonQueue[0], second = room.PersonQueue[1];
		GameController.Instance.DetailsTapped(room);   // a tap collects the room's takings, if any
		GameController.Instance.DetailsTapped(room);   // and the next shows its panel
		UIController.Instance.UpdateUIState();
		var panel = UIController.Instance.RoomUIController;
		Assert.True(panel.QueueButton.activeSelf);
		panel.QueueButtonClicked();
		Assert.True(panel.QueueController.GetComponent<DoozyUI.UIElement>().isVisible);

		var places = panel.QueueController.GetComponentsInChildren<PersonQueueItem>();
		PersonQueueItem from = places[1], to = places[0];
		Assert.True(from.IsDisplayingPerson(second) && to.IsDisplayingPerson(first));
		var drag = new UnityEngine.EventSystems.PointerEventData(null);
		Camera ui = CameraManager.Instance.UICamera;
		EngineHost.PressPointer(ui.WorldToScreenPoint(from.transform.position));
		from.OnBeginDrag(drag);
		EngineHost.MovePointer(ui.WorldToScreenPoint(to.transform.position + new Vector3(0f, -0.3f, 0f)));   // near the first place
		from.OnDrag(drag);
		from.OnEndDrag(drag);
		EngineHost.ReleasePointer();
		Assert.Equal(new[] { second, first }, room.PersonQueue.Take(2));
		Assert.True(places[0].IsDisplayingPerson(second));
		TestGame.Quit();
	}

	static string Label(Component button)
	{
		return button.GetComponentInChildren<TextMeshProUGUI>().text;
	}

	// A special patient waits for the player; the player opens his manual cure,
	// picks for each symptom the treatment that examines it, the patient is examined in its room and
	// the symptom shows; with all shown the player diagnoses the illness and the patient, diagnosed
	// right, asks for his cures instead of waiting.
	[Fact]
	public void ManualCureRevealsSymptomsAndRightDiagnosisLetsPatientGoOn()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		var container = PatientGenerator.CreatePatientContainer(IllnessType.Special_Flu, PatientClass.Special,
			PatientGenerator.GetRandomPatientSubclass(PatientClass.Special, PersonGender.Female));
		Patient patient = PatientGenerator.Instance.AdmitPatientIntoHospital(container);
		Assert.True(PlayUntil(() => patient.CurrentBlocker is PatientSpecialIllnessBlocker, 300), "the special patient does not wait for his manual cure");

		var cure = UIController.Instance.ManualCureUIController;
		var illness = (SpecialIllness)patient.Illness;
		Action openManualCure = () =>
		{
			GameController.Instance.DetailsTapped(patient);
			UIController.Instance.UpdateUIState();
			Assert.True(UIController.Instance.PatientInfoController.ManualCureButton.activeSelf);
			UIController.Instance.PatientInfoController.ManualCureButtonClicked();
		};

		Assert.Equal(illness.SpecialSymptoms.Count, cure.BodyPanel.BodyNodes.Count);
		foreach (ManualCureBodyNode node in cure.BodyPanel.BodyNodes)
		{
			openManualCure();
			Assert.True(node.gameObject.activeInHierarchy);
			Assert.False(cure.DiagnosisPanel.activeSelf);
			Assert.Equal("?", node.SymptomText.text);
			string right = TreatmentManager.GetTreatmentName(TreatmentManager.GetTreatmentForSymptom(node.Symptom));
			node.OnClick();
			node.TreatmentButtons.Single(b => Label(b) == right).onClick.Invoke();
			Assert.True(PlayUntil(() => patient.SpecialSymptoms.Contains(node.Symptom) && patient.CurrentBlocker != null, 300), "the treatment did not reveal " + node.Symptom);
		}

		openManualCure();
		Assert.True(cure.DiagnosisPanel.activeSelf);
		Assert.All(cure.BodyPanel.BodyNodes, n => Assert.NotEqual("?", n.SymptomText.text));
		var diagnoses = cure.DiagnosisButtonsParent.GetComponentsInChildren<Button>();
		diagnoses.Single(b => Label(b) == illness.Name).onClick.Invoke();
		Assert.True(patient.IsCuredSuccessfully);
		Assert.IsType<PatientItemsDialogBlocker>(patient.CurrentBlocker);
		Assert.NotEqual(Patient.PatientState.Leaving, patient.CurrentPatientState);
		OnlineTests.Quit();
	}

	// A VIP, diagnosed, stops before his treatment room and asks for cures;
	// the player taps him, reads the request and gives them: the cures leave the warehouse, the
	// VIP's rewards are paid, and he goes on to his treatment.
	[Fact]
	public void PatientAskingForCuresIsGivenThemAndGoesOn()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		StaffTests.HireAndAssign(RoomType.Pharmacy);
		Patient vip = PatientGenerator.Instance.AdmitPatientIntoHospital(SpecialPatientGenerator.GetGenerator(PatientClass.Vip).CreateNewSpecialPatient());
		Assert.True(PlayUntil(() => vip.CurrentBlocker is PatientItemsDialogBlocker, 600), "the VIP asked for nothing");
		Assert.DoesNotContain(vip.Illness.TreatmentRoomType, vip.VisitedRooms);
		var request = (PatientItemsDialogBlocker)vip.CurrentBlocker;
		Assert.NotEmpty(request.RequiredItems);
		var warehouse = Warehouse.PlayerWarehouse;
		warehouse.AddItems(request.RequiredItems);

		var panel = UIController.Instance.VipPatientDialogPanel;
		GameController.Instance.DetailsTapped(vip);
		UIController.Instance.UpdateUIState();
		Assert.True(panel.MainDialogPanel.isVisible);
		var option = panel.optionButtons.Single();
		Assert.True(option.gameObject.activeInHierarchy);
		Assert.Equal(request.GetReason(vip), panel.DialogReasonText.text);
		Assert.True(option.OptionButton.interactable);

		var player = PlayerProfile.CurrentPlayer;
		long money = player.Money;
		RewardItem rewards = vip.VipData.GetReceivedRewards();
		option.OptionButton.onClick.Invoke();
		Assert.All(request.RequiredItems.Keys, item => Assert.Equal(0, warehouse.GetItemStocks(item)));
		Assert.Equal(money + rewards.MoneyReward, player.Money);
		Assert.True(panel.DialogResultPanel.SuccessPanel.activeSelf);
		Assert.Null(GameController.Instance.CurrentPerson);
		Assert.True(PlayUntil(() => vip.VisitedRooms.Contains(vip.Illness.TreatmentRoomType), 300), "the VIP was not treated");
		OnlineTests.Quit();
	}

	// With instant boosters unlocked, the patient overview's world button opens
	// the mass cure, listing the patients in the hospital; the player puts a ginger tea in its slot,
	// the list narrows to the patients the tea reaches, and using it heals them at once.
	[Fact]
	public void MassCureHealsThePatientsItsBoosterReaches()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		SpecialPatientTests.ReachLevel(12);   // instant boosters unlock at level 12
		var tea = WarehouseItemType.Craft_BoosterTea;
		var illnesses = GlobalBoosterDefinition.GetInstantBoosterIllnesses(tea);
		Assert.True(PlayUntil(() => PersonManager.PatientsInHospital.Any(p => illnesses.Contains(p.Illness.IllnessType)), 300), "no patient the tea cures");
		ResearchCraftManager.Instance.AddResearchedItem(ResearchCraftType.Research_BoosterTea);   // the research tutorial's tea
		Warehouse.PlayerWarehouse.AddItem(tea, 1);

		SpecialPatientTests.TapWorldButton<WorldPatientOverviewButton>();
		EngineHost.Step();
		var overview = UIController.Instance.PatientMassCureController.PatientOverviewUIController;
		Func<string[]> rows = () => overview.PatientItemsParent.GetComponentsInChildren<PatientDetailedListItem>().Select(r => r.Name.text).ToArray();
		Assert.Equal(PersonManager.PatientsInHospital.Select(p => p.GetName()), rows());
		overview.InstantBoosterSlotItem.OnButtonClick();
		var list = overview.BoosterSelectionList;
		list.EquipmentList.GetComponentsInChildren<EquipmentUIItem>().Single(i => i.ItemType == tea).OnClick();
		list.EquipButtonClicked();
		Patient[] targets = HospitalGlobalEffects.Instance.GetInstantBoosterTargetedPatients(tea).ToArray();
		Assert.Equal(targets.Select(p => p.GetName()), rows());
		float[] health = targets.Select(p => p.Health).ToArray();

		overview.UseBoosterButtonClicked();
		Assert.Equal(0, Warehouse.PlayerWarehouse.GetItemStocks(tea));
		float boost = GlobalBoosterDefinition.GetPatientInstantHealthBoost(tea, 0);
		for (int i = 0; i < targets.Length; i++) Assert.Equal(Mathf.Min(health[i] + boost, targets[i].MaxHealth), targets[i].Health, 3);
		OnlineTests.Quit();
	}
}
