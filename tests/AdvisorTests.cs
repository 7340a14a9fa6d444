using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Xunit;

public class AdvisorTests
{
	// Job 24: with an ambulance free and a special patient waiting, the advisor's info list has the
	// ambulance alert and its count; tapping it opens the city map; removed, it is gone.
	[Fact]
	public void AmbulanceAlertOpensCityAndIsRemoved()
	{
		OnlineTests.StartLocal();
		SpecialPatientTests.SkipTutorials();
		SpecialPatientTests.ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		var advisor = UIController.Instance.AdvisorUIController;
		var list = OnlineTests.Field<AdvisorListControllerInfoAlerts>(advisor, "InfoAlertsList");
		OnlineTests.UseCell<HospitalAlertListItem>(list);
		Assert.True(EngineHost.RunUntil(() => advisor.InfoAlertsCountText.text == "1", 3f), "no alert counted");
		Assert.True(advisor.InfoAlertsCountBubble.activeSelf);

		advisor.ShowInfoAlerts();
		var row = OnlineTests.Field<EnhancedScroller>(list, "ScrollView").GetComponentsInChildren<HospitalAlertListItem>().Single();
		Assert.Equal("Ambulance ready", row.AlertName.text);
		row.AlertClicked();
		Assert.True(UIController.Instance.CityUIController.IsShowingCityMap);

		row.RemoveClicked();
		Assert.True(EngineHost.RunUntil(() => advisor.InfoAlertsCountText.text == "0", 3f), "the alert stayed");
		Assert.False(advisor.InfoAlertsCountBubble.activeSelf);
		OnlineTests.Quit();
	}

	// Job 24: the patient library shows the overall cure rate and, in its stats tab, each discovered
	// illness with its admitted and cured patients.
	[Fact]
	public void LibraryShowsCureRateAndIllnessStats()
	{
		OnlineTests.StartLocal();
		SpecialPatientTests.SkipTutorials();
		OnlineTests.CurePatient(IllnessType.CommonCold);
		OnlineTests.CurePatient(IllnessType.CommonCold);
		PatientGenerator.Instance.AdmitPatientIntoHospital(PatientGenerator.CreatePatientContainer(IllnessType.CommonCold)).LeaveHospital();   // one leaves uncured
		var library = UISingleton<PatientLibraryPanel>.Instance;
		OnlineTests.UseCell<IllnessStatsListItem>(library.IllnessStatsList);
		UIController.Instance.LibraryButtonClicked();
		EngineHost.Step();
		library.ToggleVisibility(false);
		UIController.Instance.LibraryButtonClicked();   // (the stand-in's scroller builds its cells when asked, not when its list first starts)
		Assert.Contains("67", library.OverallCureRateText.text);
		var rows = OnlineTests.Field<EnhancedScroller>(library.IllnessStatsList, "ScrollView").GetComponentsInChildren<IllnessStatsListItem>();
		var cold = rows.Single(r => r.IllnessNameText.text == IllnessManager.GetIllnessByType(IllnessType.CommonCold).Name);
		Assert.Equal("3", cold.AdmittedText.text);
		Assert.Equal("2", cold.CuredText.text);
		Assert.Equal(EnumUtil.GetValues<IllnessType>().Count(i => i != IllnessType.None && IllnessManager.IsIllnessDiscovered(i)), rows.Length);
		OnlineTests.Quit();
	}
}
