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
		// slot's empty place) and the hire button of the candidate's details.
		SceneData.Holds(typeof(StaffSelectionUIController), "HireButton", null, 0);
		SceneData.Holds(typeof(StaffHireSelectionPanel), "HireButton", null, 0);
		SceneData.Wires<CanvasUI.RoomUIController>(r => TargetButton(r.StaffButton, r.StaffButtonClicked));
		SceneData.Wires<StaffSelectionUIController>(p => p.transform.Find("HireButton").GetComponent<Button>().onClick.AddListener(p.HireButtonClicked));
		SceneData.Wires<StaffHireSelectionPanel>(p => TargetButton(p.transform.Find("HireButton").gameObject, p.HireButtonClicked));

		// The tutorials, one per tutorial id, each with a frame per frame text; a frame's target is
		// the object the player taps to go on (the card: a tap anywhere on it; none: a tap in the
		// hospital or the game's own events move it on).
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

			// First tutorial: the pharmacy gets its nurse; the quest reward is claimed.
			var first = tutorials[TutorialManager.FirstTutorial].myFrames;
			first[7] = Frame(null, false);
			first[8] = Frame(ui.RoomUIController.StaffButton, false);
			first[9] = Frame(ui.RoomStaffUIController.gameObject, true);
			first[10] = Frame(ui.StaffHiringUIController.gameObject, true);
			first[11] = Frame(ui.RoomStaffUIController.StaffButtonsParent, true);
			first[15] = Frame(null, false);
		});
	}

	static TutorialMasterScript.frameClass Frame(GameObject target, bool detectClicksFromChildren)
	{
		return new TutorialMasterScript.frameClass { targetObject = target, detectClicksFromChildren = detectClicksFromChildren };
	}

	// A frame's target button: its tap runs its handler and moves the tutorial on.
	static void TargetButton(GameObject button, UnityEngine.Events.UnityAction handler)
	{
		Button b = button.GetComponent<Button>();
		b.onClick.AddListener(handler);
		b.onClick.AddListener(TutorialActionManager.FrameTargetTapped);
	}
}
