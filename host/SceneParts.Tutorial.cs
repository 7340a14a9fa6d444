using System.Linq;
using HardCodeLab;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class SceneParts
{
	static void TutorialParts()
	{
		// The scene's input lets a UI tap through only where the guided tutorial allows it.
		EventSystem.tapFilter = go => UIController.Instance == null || UIController.Instance.TutorialUIController.ShouldProcessClick(go);

		// Tutorial Master's events run the tutorial UI; the card's buttons move on to the next frame
		// (the card is the frame's target) and stay clickable while a frame points elsewhere.
		SceneData.Wires<TutorialUIController>(ui =>
		{
			TutorialMasterScript tutorialMaster = TutorialMaster.tutorial.tmObject;
			tutorialMaster.onTutorialStart.AddListener(ui.TutorialStarted);
			tutorialMaster.onTutorialEnd.AddListener(ui.TutorialFinished);
			tutorialMaster.onFrameStart.AddListener(ui.FrameStarted);
			Button card = ui.TutorialCard.GetComponent<Button>();
			card.onClick.AddListener(TutorialActionManager.FrameTargetTapped);
			ui.FullScreenCardButton.GetComponent<Button>().onClick.AddListener(card.onClick.Invoke);
			ui.AlwaysClickableObjects = new[] { ui.NextFrameCardButton, ui.FullScreenCardButton };
		});

		// Buttons the frames point at: the room's staff button, the staff panel's hire button (the
		// slot's empty place), the hire button of the candidate's details, the advisor's button, the
		// special patient's cure button, a patient dialog's answer; the treatment timer over a room.
		SceneData.Holds(typeof(StaffSelectionUIController), "HireButton", null, 0);
		SceneData.Holds(typeof(StaffHireSelectionPanel), "HireButton", null, 0);
		SceneData.Holds(typeof(AdvisorUIController), "MainAlertsButton", null, 0);
		SceneData.Wires<CanvasUI.RoomUIController>(r => TargetButton(r.StaffButton, r.StaffButtonClicked));
		SceneData.Wires<StaffSelectionUIController>(p => p.transform.Find("HireButton").GetComponent<Button>().onClick.AddListener(p.HireButtonClicked));
		SceneData.Wires<StaffHireSelectionPanel>(p => TargetButton(p.transform.Find("HireButton").gameObject, p.HireButtonClicked));
		SceneData.Wires<AdvisorUIController>(a => TargetButton(a.transform.Find("MainAlertsButton").gameObject, a.MainAlertsButtonClicked));
		SceneData.Wires<PatientInfoController>(p => TargetButton(p.ManualCureButton, p.ManualCureButtonClicked));
		SceneData.Wires<PatientDialogOptionItem>(o => o.OptionButton.onClick.AddListener(TutorialActionManager.FrameTargetTapped));

		// The research's buttons: research, and finish at once; the mass cure's booster slot (it opens
		// the booster list), the list's equip button and the mass cure's use button.
		SceneData.Holds(typeof(ResearchItemInfoPanel), "InstantButton", null, 0);
		SceneData.Holds(typeof(EquippableItemsListPanel), "EquipButton", null, 0);
		SceneData.Holds(typeof(PatientOverviewUIController), "UseButton", null, 0);
		SceneData.Wires<ResearchItemInfoPanel>(p =>
		{
			TargetButton(p.ResearchButton, p.ResearchButtonClicked);
			TargetButton(p.transform.Find("InstantButton").gameObject, p.InstantFinishButtonClicked);
		});
		SceneData.Wires<EquippableItemsListPanel>(p => TargetButton(p.transform.Find("EquipButton").gameObject, p.EquipButtonClicked));
		SceneData.Wires<PatientOverviewUIController>(p =>
		{
			p.InstantBoosterSlotItem.GetComponent<Button>().onClick.AddListener(p.InstantBoosterSlotItem.OnButtonClick);
			TargetButton(p.transform.Find("UseButton").gameObject, p.UseBoosterButtonClicked);
		});

		SceneData.Wires<InstantTimeDisplay>(d =>
		{
			d.SmallDisplayBar.GetComponent<Button>().onClick.AddListener(d.SmallDisplayButtonClicked);
			d.LargeDisplayBar.GetComponent<Button>().onClick.AddListener(d.LargeDisplayButtonClicked);
		});

		// The tutorials, one per tutorial id, each with a frame per frame text. A frame's target is
		// what the player taps to go on: the card (its next button), a button, or a panel whose
		// buttons he may tap; a frame with none waits for the game's own handlers (a room or patient
		// tapped, a treatment started or finished, an item made, a quest claimed).
		SceneData.Wires<UIController>(ui =>
		{
			GameObject card = ui.TutorialUIController.TutorialCard;
			var tutorials = TutorialMaster.tutorial.tmObject.myTutorials;
			tutorials.Clear();
			for (int id = 0; id < LocalizationKeys.TutorialKeys.Count; id++)
			{
				var tutorial = new TutorialMasterScript.tutorialClass();
				for (int i = 0; i < LocalizationKeys.TutorialKeys[id].Count; i++) tutorial.myFrames.Add(Frame(card, false));
				tutorials.Add(tutorial);
			}
			GameObject staffPanel = ui.RoomStaffUIController.gameObject, hiring = ui.StaffHiringUIController.gameObject;
			GameObject staffList = ui.RoomStaffUIController.StaffButtonsParent;

			// First tutorial: the pharmacy gets a nurse; the quest's reward is claimed.
			var frames = tutorials[TutorialManager.FirstTutorial].myFrames;
			frames[7] = Frame(null, false);
			frames[8] = Frame(ui.RoomUIController.StaffButton, false);
			frames[9] = Frame(staffPanel, true);
			frames[10] = Frame(hiring, true);
			frames[11] = Frame(staffList, true);
			frames[15] = Frame(null, false);

			// The first patient goes from room to room; the player finishes each treatment with its timer
			// and the tutorial ends as the cured patient leaves.
			frames = tutorials[TutorialManager.TrackPatientTutorial].myFrames;
			foreach (int i in new[] { 1, 4, 5, 8, 9, 11, 12 }) frames[i] = Frame(null, false);

			// The cure's quest reward is claimed.
			tutorials[TutorialManager.ClaimCurePatientRewardsTutorial].myFrames[4] = Frame(null, false);

			// A handyman's closet is bought, placed, built and staffed; the quest's reward is claimed.
			frames = tutorials[TutorialManager.PlaceHandymanTutorial].myFrames;
			foreach (int i in new[] { 4, 5, 7, 14 }) frames[i] = Frame(null, false);
			frames[8] = Frame(staffPanel, true);
			frames[9] = Frame(hiring, true);
			frames[10] = Frame(staffList, true);

			// A patient asks for two herbal teas: found in the advisor's list, made in the medical store, given.
			frames = tutorials[TutorialManager.GiveCuresTutorial].myFrames;
			frames[1] = Frame(ui.AdvisorUIController.transform.Find("MainAlertsButton").gameObject, false);
			frames[2] = Frame(ui.AdvisorUIController.GetComponentInChildren<AdvisorListControllerPatientAlerts>(true).gameObject, true);
			foreach (int i in new[] { 8, 9, 10 }) frames[i] = Frame(null, false);
			frames[11] = Frame(ui.PatientDialogPanel.gameObject, true);

			// The first special patient: his manual cure opened, a symptom examined, the illness decided.
			frames = tutorials[TutorialManager.ManualCureTutorial].myFrames;
			frames[2] = Frame(ui.PatientInfoController.ManualCureButton, false);
			frames[10] = Frame(null, false);
			frames[14] = Frame(null, false);

			// Research: booster tea researched in the lab (its node, research, finished at once) and used
			// in the mass cure (the tea put in the booster slot, used); the pharma factory's button last.
			// Its frames on crafting are read on the card: nothing opens the pharma factory before them.
			frames = tutorials[TutorialManager.ResearchTutorial].myFrames;
			var info = ui.ResearchUIController.ResearchTreePanel.GetComponentInChildren<ResearchItemInfoPanel>(true);
			var overview = ui.PatientMassCureController.PatientOverviewUIController;
			frames[1] = Frame(Target(ui.ResearchUIController.WorldResearchButton), false);
			frames[3] = Frame(Target(ui.ResearchUIController.ResearchTreePanel.GetComponentsInChildren<ResearchTreeListItem>(true)
				.Single(n => n.ResearchType == TutorialManager.ResearchTutorialItem).gameObject), false);
			frames[5] = Frame(info.ResearchButton, false);
			frames[6] = Frame(info.transform.Find("InstantButton").gameObject, false);
			frames[23] = Frame(Target(ui.PatientMassCureController.WorldButton), false);
			frames[24] = Frame(overview.gameObject, true);
			frames[25] = Frame(overview.transform.Find("UseButton").gameObject, false);
			frames[28] = Frame(Target(ui.CraftingUIController.WorldCraftingButton), false);
		});
	}

	static TutorialMasterScript.frameClass Frame(GameObject target, bool detectClicksFromChildren)
	{
		return new TutorialMasterScript.frameClass { targetObject = target, detectClicksFromChildren = detectClicksFromChildren };
	}

	// A button moves the tutorial on only from the frame pointing at it (a world button's handler may
	// first start the research tutorial, at its first frame).
	static GameObject Target(GameObject button)
	{
		button.GetComponent<Button>().onClick.AddListener(() => { if (TutorialManager.Instance.GetCurrentTutorialTarget() == button) TutorialActionManager.FrameTargetTapped(); });
		return button;
	}

	// A frame's target button: its tap runs its handler and moves the tutorial on.
	static void TargetButton(GameObject button, UnityEngine.Events.UnityAction handler)
	{
		Button b = button.GetComponent<Button>();
		b.onClick.AddListener(handler);
		b.onClick.AddListener(TutorialActionManager.FrameTargetTapped);
	}
}
