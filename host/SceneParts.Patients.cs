using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneParts
{
	static void PatientParts()
	{
		// The city map: a pin for each place the special patient generators fill (two ambulance
		// slots, one helicopter slot) and for each patient group (three at most); a pin's place is
		// its index among the pins of its group.
		SceneData.Holds(typeof(CityUIController), "SpecialPatientPins", typeof(MapSpecialPatientItem), 2);
		SceneData.Holds(typeof(CityUIController), "VipPatientPins", typeof(MapSpecialPatientItem), 1);
		SceneData.Holds(typeof(CityUIController), "PatientGroupPins", typeof(MapPatientGroupItem), 3);
		SceneData.Wires<MapSpecialPatientItem>(pin =>
		{
			pin.GeneratorType = pin.transform.parent.name == "VipPatientPins" ? PatientClass.Vip : PatientClass.Special;
		});
		SceneData.Wires<CityUIController>(city => city.SpecialPatientItems.AddRange(city.GetComponentsInChildren<MapSpecialPatientItem>(true)));

		// The ambulance and helicopter panels: a status line per vehicle slot; the second panel is the
		// helicopters'. Each opens from its world button; the mass cure panel from the patient
		// overview's world button, which its WorldButton points at.
		SceneData.Holds(typeof(AmbulancePanelController), "SlotStatusTexts", typeof(TextMeshProUGUI), 2);
		SceneData.Holds(typeof(UIController), "AmbulanceWorldButton", typeof(WorldAmbulanceButton));
		SceneData.Holds(typeof(UIController), "HelicopterWorldButton", typeof(WorldHelicopterButton));
		SceneData.Holds(typeof(UIController), "PatientOverviewWorldButton", typeof(WorldPatientOverviewButton));
		SceneData.Wires<UIController>(ui =>
		{
			ui.HelicopterUIController.GeneratorType = PatientClass.Vip;
			ui.PatientMassCureController.WorldButton = ui.GetComponentInChildren<WorldPatientOverviewButton>(true).gameObject;
		});
		SceneData.Wires<WorldAmbulanceButton>(b => b.GetComponent<Button>().onClick.AddListener(() => UIController.Instance.AmbulanceUIController.ToggleVisibility(true)));
		SceneData.Wires<WorldHelicopterButton>(b => b.GetComponent<Button>().onClick.AddListener(() => UIController.Instance.HelicopterUIController.ToggleVisibility(true)));
		SceneData.Wires<WorldPatientOverviewButton>(b => b.GetComponent<Button>().onClick.AddListener(() => UIController.Instance.PatientMassCureController.ToggleVisibility(true)));

		// The patient panels: a card per need, a VIP's progressive rewards (two coin parts, exp,
		// reputation and a gift box); the mass cure overview: a row per patient the hospital admits at most.
		SceneData.Holds(typeof(PatientInfoController), "NeedCardsParent", typeof(PatientNeedCard), 5);
		SceneData.Holds(typeof(VipPatientRewardsPanel), "RewardItemsParent", typeof(VipRewardDisplayItem), 5);
		SceneData.Holds(typeof(PatientOverviewUIController), "PatientItemsParent", typeof(PatientDetailedListItem), 30);

		// Manual cure: a body node per symptom of a special illness (three), each with the three
		// treatments that may reveal it.
		SceneData.Holds(typeof(ManualCureBodyPanel), "BodyNodesParent", typeof(ManualCureBodyNode), 3);
		SceneData.Holds(typeof(ManualCureBodyNode), "TreatmentButtons", typeof(Button), 3);

		// Patient dialogs: the one answer a request offers (give the cures); the dialog window under
		// the name the panel shows it by, its show and hide events wired to the panel's.
		SceneData.Holds(typeof(PatientDialogPanel), "optionButtons", typeof(PatientDialogOptionItem), 1);
		SceneData.Wires<PatientDialogPanel>(p =>
		{
			Element(p.MainDialogPanel.gameObject, p.DoozyUIElements[1]);
			p.MainDialogPanel.OnInAnimationsStart.AddListener(p.OnShow);
			p.MainDialogPanel.OnOutAnimationsFinish.AddListener(p.OnHide);
		});
	}
}
