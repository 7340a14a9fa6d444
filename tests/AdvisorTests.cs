using System.Linq;
using UnityEngine;
using Xunit;

public class AdvisorTests
{
	// With an ambulance free and a special patient waiting, the advisor's info list has the
	// ambulance alert and its count; opening the drawer tells the player once what the alerts are and
	// lists a patient's complaint; tapping the ambulance alert opens the city map; removed, it is gone.
	[Fact]
	public void AmbulanceAlertOpensCityAndIsRemoved()
	{
		OnlineTests.StartLocal();
		SpecialPatientTests.SkipTutorials();
		SpecialPatientTests.ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		var advisor = UIController.Instance.AdvisorUIController;
		Assert.True(EngineHost.RunUntil(() => advisor.InfoAlertsCountText.text == "1", 3f), "no alert counted");
		Assert.True(advisor.InfoAlertsCountBubble.activeSelf);

		PatientThoughtManager.Instance.AddThought(GridManager.Instance.GetGridCell(10, 10), ThoughtType.FilthyFloor);
		advisor.MainAlertsButtonClicked();   // opens on the general alerts
		Assert.True(PlayerPrefsManager.GetIsInfoDialogShown(PlayerPrefsManager.AlertInfoDialogShownKey));
		Assert.Single(advisor.GetComponentsInChildren<PatientThoughtListItem>());
		advisor.ShowInfoAlerts();
		var row = advisor.GetComponentsInChildren<HospitalAlertListItem>().Single();
		Assert.Equal("Ambulance ready", row.AlertName.text);
		row.AlertClicked();
		Assert.True(UIController.Instance.CityUIController.IsShowingCityMap);

		row.RemoveClicked();
		Assert.True(EngineHost.RunUntil(() => advisor.InfoAlertsCountText.text == "0", 3f), "the alert stayed");
		Assert.False(advisor.InfoAlertsCountBubble.activeSelf);
		OnlineTests.Quit();
	}

	// The patient library, opened from its button in the hospital, shows the overall cure
	// rate, the rooms the selected illness needs and, in its stats tab, each discovered illness with
	// its admitted and cured patients; its book tab shows the book in place of the stats.
	[Fact]
	public void LibraryShowsCureRateAndIllnessStats()
	{
		OnlineTests.StartLocal();
		SpecialPatientTests.SkipTutorials();
		OnlineTests.CurePatient(IllnessType.CommonCold);
		OnlineTests.CurePatient(IllnessType.CommonCold);
		PatientGenerator.Instance.AdmitPatientIntoHospital(PatientGenerator.CreatePatientContainer(IllnessType.CommonCold)).LeaveHospital();   // one leaves uncured
		var button = Object.FindObjectOfType<WorldLibraryButton>().GetComponent<UnityEngine.UI.Button>();
		button.onClick.Invoke();
		EngineHost.Step();
		var library = UISingleton<PatientLibraryPanel>.Instance;
		library.ToggleVisibility(false);
		button.onClick.Invoke();   // (the stand-in's scroller builds its cells when asked, not when its list first starts)
		Assert.Contains("67", library.OverallCureRateText.text);
		Assert.Equal(new[] { RoomDefinition.GetRoomName(RoomType.GP), RoomDefinition.GetRoomName(RoomType.Pharmacy) },
			library.CardRequiredRooms.Where(c => c.gameObject.activeSelf).Select(c => c.CardName.text));   // the common cold's card, shown first
		var rows = library.IllnessStatsList.GetComponentsInChildren<IllnessStatsListItem>();
		var cold = rows.Single(r => r.IllnessNameText.text == IllnessManager.GetIllnessByType(IllnessType.CommonCold).Name);
		Assert.Equal("3", cold.AdmittedText.text);
		Assert.Equal("2", cold.CuredText.text);
		Assert.Equal(EnumUtil.GetValues<IllnessType>().Count(i => i != IllnessType.None && IllnessManager.IsIllnessDiscovered(i)), rows.Length);
		library.TabLibraryName.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(library.IllnessBookPanel.isVisible);
		Assert.False(library.IllnessStatsPanel.isVisible);
		OnlineTests.Quit();
	}
}
