using System.Linq;
using UnityEngine;
using Xunit;

public class SpecialPatientTests
{
	/// <summary>The player has been through the tutorials (the scene's nine), skipped as the game skips them; the
	/// VIP tutorial also by the flag the game keeps for it.</summary>
	internal static void SkipTutorials()
	{
		TutorialManager.Instance.SkipAllTutorials();
		PlayerPrefsManager.SetIsVipTutorialCompleted(true);
		EngineHost.Step();
	}

	/// <summary>The player has the experience of the level.</summary>
	internal static void ReachLevel(int level)
	{
		var player = PlayerProfile.CurrentPlayer;
		player.ReceiveExp(HossimSettings.PlayerLevels[level - 1] - player.Experience);
		Assert.Equal(level, player.Level);
	}

	/// <summary>The clock moves on (the device's clock; the game's timers run on it) and a frame runs.</summary>
	internal static void Wait(float seconds)
	{
		TimeManager.ServerUTC = TimeManager.Now.AddSeconds(seconds);
		EngineHost.Step(2);
	}

	// The player opens the city map from the main buttons.
	static void OpenCity()
	{
		UIController.Instance.MainUIController.CityButtonClicked();
		EngineHost.Step(2);
	}

	// The shown city map's pin for the place of the generator's patients, tapped open.
	static MapSpecialPatientItem Pin(PatientClass generatorType, int place = 0)
	{
		var city = UIController.Instance.CityUIController;
		Assert.True(city.IsShowingCityMap);
		MapSpecialPatientItem pin = city.SpecialPatientItems.Single(p => p.GeneratorType == generatorType && p.Index == place);
		pin.OnMapPinClick();
		return pin;
	}

	// The player taps the world button and its panel shows.
	internal static void TapWorldButton<T>() where T : WorldUI.WorldUIButton
	{
		T button = Object.FindObjectOfType<T>();
		Assert.True(button.DisplayObject.activeInHierarchy, typeof(T).Name + " is not shown");
		button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
	}

	// The group pin at the place of the city's patient group.
	static MapPatientGroupItem GroupPin(int place)
	{
		return UIController.Instance.CityUIController.GetComponentsInChildren<MapPatientGroupItem>(true).Single(p => p.transform.GetSiblingIndex() == place);
	}

	// From level 6 two ambulances stand ready and special patients wait in the city; the
	// player opens the ambulances from their world button, goes on to the map and sends one from a
	// patient's pin; its trip over, the patient is in the hospital, the ambulance panel names him
	// and a new patient waits at his place.
	[Fact]
	public void AmbulanceBringsSpecialPatientFromCity()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		var generator = SpecialPatientGenerator.GetGenerator(PatientClass.Special);
		Assert.True(generator.IsGeneratorLocked());
		ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		EngineHost.Step();
		Assert.Equal(2, generator.GetAmbulanceSlotsCount());
		Assert.True(EngineHost.RunUntil(() => HospitalAlertManager.Instance.Alerts.Any(a => a.Name == "Ambulance ready"), 2f), "no advisor alert");

		var panel = UIController.Instance.AmbulanceUIController;
		TapWorldButton<WorldAmbulanceButton>();
		Assert.True(panel.gameObject.activeInHierarchy);
		Assert.Equal(new[] { "Ready", "Ready" }, panel.SlotStatusTexts.Select(t => t.text));
		panel.GoToCityButtonClicked();
		EngineHost.Step(2);
		MapSpecialPatientItem pin = Pin(PatientClass.Special);
		PatientContainer waiting = pin.Patient;
		Assert.NotNull(waiting);
		Assert.Equal(waiting.Name, pin.PatientName.text);
		pin.OnRequestClick();
		Assert.Null(generator.GetSpecialPatient(0));
		Assert.False(generator.GetAmbulanceSlot(0).IsAvailable);

		Wait(SpecialPatientGenerator.GetPatientCollectionTime(waiting) + 1);
		Patient patient = PersonManager.SpecialPatientsInHospital.Single();
		Assert.Equal(waiting.Name, patient.GetName());
		Assert.Same(patient, generator.GetAmbulanceSlot(0).TrackedPatient);
		Assert.NotNull(generator.GetSpecialPatient(0));   // the next one waits
		UIController.Instance.CityUIController.ShowCityButtonClicked();   // the player leaves the map
		TapWorldButton<WorldAmbulanceButton>();
		Assert.Equal(waiting.Name, panel.SlotStatusTexts[0].text);
		OnlineTests.Quit();
	}

	// From level 9 a helicopter flies VIPs in: the helicopters' panel, opened from its world
	// button, shows the one helicopter; sent from the VIP's pin, it comes back with him, and his
	// panel shows the rewards he may give.
	[Fact]
	public void HelicopterBringsVip()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		var generator = SpecialPatientGenerator.GetGenerator(PatientClass.Vip);
		ReachLevel(HossimSettings.HelicopterUnlockLevel - 1);
		EngineHost.Step();
		Assert.Equal(0, generator.GetAmbulanceSlotsCount());
		ReachLevel(HossimSettings.HelicopterUnlockLevel);
		EngineHost.Step();
		Assert.Equal(1, generator.GetAmbulanceSlotsCount());

		var panel = UIController.Instance.HelicopterUIController;
		TapWorldButton<WorldHelicopterButton>();
		Assert.Equal("Helicopters", panel.TitleText.text);
		Assert.Equal(new[] { true, false }, panel.SlotStatusTexts.Select(t => t.gameObject.activeSelf));
		panel.GoToCityButtonClicked();
		EngineHost.Step(2);
		MapSpecialPatientItem pin = Pin(PatientClass.Vip);
		PatientContainer vip = pin.Patient;
		Assert.Equal(PatientClass.Vip, vip.PatientClass);
		pin.OnRequestClick();
		Wait(SpecialPatientGenerator.GetPatientCollectionTime(vip) - 10);
		Assert.Empty(PersonManager.VipPatientsInHospital);
		Wait(11);
		Patient patient = PersonManager.VipPatientsInHospital.Single();
		Assert.Equal(vip.Name, patient.GetName());
		GameController.Instance.DetailsTapped(patient);   // his panel shows the rewards he may give
		UIController.Instance.UpdateUIState();
		var rewards = UIController.Instance.VipPatientInfoController.VipPatientRewards.RewardItemsParent;
		Assert.Equal(patient.VipData.ProgressiveRewards.Rewards.Count, rewards.GetComponentsInChildren<VipRewardDisplayItem>().Length);
		OnlineTests.Quit();
	}

	// With one ambulance out and the other still holding the patient it brought in, the
	// patient waiting at the freed place can't be fetched: the pin sends none and says so.
	[Fact]
	public void NoAmbulanceFreeSendsNone()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		EngineHost.Step();
		var generator = SpecialPatientGenerator.GetGenerator(PatientClass.Special);
		generator.SendSpecialRequest(0);
		Wait(SpecialPatientGenerator.GetPatientCollectionTime(null) + 1);
		generator.SendSpecialRequest(1);
		Assert.False(generator.CanSendSpecialRequest());

		OpenCity();
		MapSpecialPatientItem pin = Pin(PatientClass.Special);
		PatientContainer waiting = pin.Patient;
		Assert.NotNull(waiting);
		pin.OnRequestClick();
		Assert.Same(waiting, generator.GetSpecialPatient(0));
		Assert.Equal("No ambulances available right now.", OnlineTests.InfoMessage());
		OnlineTests.Quit();
	}

	// A patient group in the city is paid for from its pin and fetched by an ambulance; its
	// patients are admitted when it is back, then the ambulance refuels before it is free again.
	[Fact]
	public void PatientGroupIsPaidForAndAdmitted()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		EngineHost.Step();
		CityPatientGroup group = CityPatientGroupManager.Instance.GetPatientGroup(0);
		Assert.NotNull(group);
		int count = group.GroupCount;
		OpenCity();
		MapPatientGroupItem pin = GroupPin(0);
		Assert.True(pin.IsVisible());
		pin.OnMapPinClick();
		long money = PlayerProfile.CurrentPlayer.Money;
		pin.OnSendButtonClick();
		Assert.Equal(money - group.GetPrice(), PlayerProfile.CurrentPlayer.Money);
		Assert.Null(CityPatientGroupManager.Instance.GetPatientGroup(0));
		var slot = SpecialPatientGenerator.GetGenerator(PatientClass.Special).GetAmbulanceSlot(0);
		Assert.Same(group, slot.CityPatientGroup);

		int before = PersonManager.PatientsInHospital.Count;
		Wait(group.ReturnTime + 1);
		Assert.True(slot.IsRefuelling);
		Assert.True(EngineHost.RunUntil(() => group.GroupCount == 0, 3 * count), "the group was not admitted");
		Assert.True(PersonManager.PatientsInHospital.Count >= before + count);
		Wait(group.AmbulanceRecoverTime + 1);
		Assert.True(slot.IsAvailable);
		OnlineTests.Quit();
	}

	// A group the player can't pay for stays in the city and no ambulance leaves.
	[Fact]
	public void PatientGroupNotAffordableStays()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		EngineHost.Step();
		CityPatientGroup group = CityPatientGroupManager.Instance.GetPatientGroup(0);
		OpenCity();
		PlayerProfile.CurrentPlayer.Money = group.GetPrice() - 1;
		GroupPin(0).OnSendButtonClick();
		Assert.Equal(group.GetPrice() - 1, PlayerProfile.CurrentPlayer.Money);
		Assert.Same(group, CityPatientGroupManager.Instance.GetPatientGroup(0));
		Assert.True(SpecialPatientGenerator.GetGenerator(PatientClass.Special).GetAmbulanceSlot(0).IsAvailable);
		OnlineTests.Quit();
	}
}
