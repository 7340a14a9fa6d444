using System.Linq;
using HardCodeLab;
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

	/// <summary>The scene's part: a copy of the (blank) prefab of T, under parent.</summary>
	internal static T ScenePart<T>(Transform parent) where T : Component
	{
		return Object.Instantiate(Resources.Load<T>("Scene/" + typeof(T).Name), parent);
	}

	/// <summary>The clock moves on (the device's clock; the game's timers run on it) and a frame runs.</summary>
	internal static void Wait(float seconds)
	{
		TimeManager.ServerUTC = TimeManager.Now.AddSeconds(seconds);
		EngineHost.Step(2);
	}

	// The city map with one pin for the special patient (or VIP) waiting at the first place.
	static MapSpecialPatientItem OpenCityWithPin(PatientClass generatorType = PatientClass.Special)
	{
		var city = UIController.Instance.CityUIController;
		var pins = new GameObject("Special patient pins");
		pins.transform.SetParent(city.transform);
		var pin = ScenePart<MapSpecialPatientItem>(pins.transform);
		pin.GeneratorType = generatorType;
		city.SpecialPatientItems.Add(pin);
		UIController.Instance.MainUIController.CityButtonClicked();
		EngineHost.Step(2);
		Assert.True(city.IsShowingCityMap);
		return pin;
	}

	// Job 8: from level 6 two ambulances stand ready and special patients wait in the city; the
	// player sends an ambulance from a patient's pin and, its trip over, the patient is in the
	// hospital and a new one waits at his place.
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

		MapSpecialPatientItem pin = OpenCityWithPin();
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
		OnlineTests.Quit();
	}

	// Job 8: from level 9 a helicopter flies VIPs in: sent from the VIP's pin, it comes back with him.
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

		MapSpecialPatientItem pin = OpenCityWithPin(PatientClass.Vip);
		PatientContainer vip = pin.Patient;
		Assert.Equal(PatientClass.Vip, vip.PatientClass);
		pin.OnRequestClick();
		Wait(SpecialPatientGenerator.GetPatientCollectionTime(vip) - 10);
		Assert.Empty(PersonManager.VipPatientsInHospital);
		Wait(11);
		Assert.Equal(vip.Name, PersonManager.VipPatientsInHospital.Single().GetName());
		OnlineTests.Quit();
	}

	// Job 8: with one ambulance out and the other still holding the patient it brought in, the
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

		MapSpecialPatientItem pin = OpenCityWithPin();
		PatientContainer waiting = pin.Patient;
		Assert.NotNull(waiting);
		pin.OnRequestClick();
		Assert.Same(waiting, generator.GetSpecialPatient(0));
		Assert.Equal("No ambulances available right now.", OnlineTests.InfoMessage());
		OnlineTests.Quit();
	}

	// Job 8: a patient group in the city is paid for and fetched by an ambulance; its patients are
	// admitted when it is back, then the ambulance refuels before it is free again.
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
		var city = UIController.Instance.CityUIController;
		var pin = ScenePart<MapPatientGroupItem>(new GameObject("Group pins").transform);
		pin.transform.parent.SetParent(city.transform);
		EngineHost.Step();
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

	// Job 8: a group the player can't pay for stays in the city and no ambulance leaves.
	[Fact]
	public void PatientGroupNotAffordableStays()
	{
		OnlineTests.StartLocal();
		SkipTutorials();
		ReachLevel(HossimSettings.AmbulanceUnlockLevel);
		EngineHost.Step();
		CityPatientGroup group = CityPatientGroupManager.Instance.GetPatientGroup(0);
		var pin = ScenePart<MapPatientGroupItem>(new GameObject("Group pins").transform);
		PlayerProfile.CurrentPlayer.Money = group.GetPrice() - 1;
		pin.OnSendButtonClick();
		Assert.Equal(group.GetPrice() - 1, PlayerProfile.CurrentPlayer.Money);
		Assert.Same(group, CityPatientGroupManager.Instance.GetPatientGroup(0));
		Assert.True(SpecialPatientGenerator.GetGenerator(PatientClass.Special).GetAmbulanceSlot(0).IsAvailable);
		OnlineTests.Quit();
	}
}
