using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoosterTests
{
	static GlobalTimedBoosterSlot Slot(int i)
	{
		return HospitalGlobalEffects.Instance.TimedBoosterSlots.BoosterSlots[i];
	}

	// The player taps the timed boosters' world button in the hospital; the window it opens.
	static GlobalEffectsUIController OpenWindow()
	{
		UnityEngine.Object.FindObjectOfType<WorldTimedBoostersButton>().GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		return UIController.Instance.GlobalEffectsController;
	}

	// A timed booster started in the global boosters window is taken from the warehouse and
	// boosts patients' health from treatments until its time runs out.
	[Fact]
	public void TimedBoosterBoostsTreatmentsUntilItRunsOut()
	{
		TestGame.StartLocal();
		PlayerProfile.CurrentPlayer.Level = 15; // timed boosters unlock at level 15
		var warehouse = Warehouse.PlayerWarehouse;
		warehouse.AddItem(WarehouseItemType.Craft_Immunobooster, 1);
		var window = OpenWindow();
		window.TimedBoostersPanel.boosterSelectionList.EquipButtonClicked();

		Assert.Equal(0, warehouse.GetItemStocks(WarehouseItemType.Craft_Immunobooster));
		Assert.True(Slot(0).IsActive);
		Assert.Equal(WarehouseItemType.Craft_Immunobooster, Slot(0).GetCurrentEquipment());
		Assert.Equal(0.10f, HospitalGlobalEffects.Instance.PatientHealthBoost);

		WarehouseTests.Pass(GlobalBoosterDefinition.GetTimedBoosterDuration(WarehouseItemType.Craft_Immunobooster, 0));
		Assert.False(Slot(0).IsActive);
		Assert.Equal(0f, HospitalGlobalEffects.Instance.PatientHealthBoost);
		TestGame.Quit();
	}

	// An instant booster used in the window heals at once the patients with the illnesses it treats.
	[Fact]
	public void InstantBoosterHealsPatientsWithItsIllnesses()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		PlayerProfile.CurrentPlayer.Level = 12; // instant boosters unlock at level 12
		var illnesses = GlobalBoosterDefinition.GetInstantBoosterIllnesses(WarehouseItemType.Craft_BoosterTea);
		Func<Patient[]> targets = () => PersonManager.PatientsInHospital.Where(p => illnesses.Contains(p.Illness.IllnessType)).ToArray();
		Assert.True(EngineHost.RunUntil(() => { WarehouseTests.Pass(EngineHost.FrameDelta); return targets().Length > 0; }, 300f));
		var patients = targets();
		var health = patients.Select(p => p.Health).ToArray();
		Warehouse.PlayerWarehouse.AddItem(WarehouseItemType.Craft_BoosterTea, 1);

		var window = OpenWindow();
		window.InstantBoostersList.EquipButtonClicked();
		Assert.Equal(0, Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Craft_BoosterTea));
		float boost = GlobalBoosterDefinition.GetPatientInstantHealthBoost(WarehouseItemType.Craft_BoosterTea, 0);
		for (int i = 0; i < patients.Length; i++) Assert.Equal(Mathf.Min(health[i] + boost, patients[i].MaxHealth), patients[i].Health, 3);
		TestGame.Quit();
	}

	// A booster the player does not own is not started.
	[Fact]
	public void BoosterNotOwnedIsNotStarted()
	{
		TestGame.StartLocal();
		PlayerProfile.CurrentPlayer.Level = 15;
		var window = OpenWindow();
		window.TimedBoostersPanel.boosterSelectionList.EquipButtonClicked();
		Assert.False(Slot(0).IsActive);
		Assert.Equal(0f, HospitalGlobalEffects.Instance.PatientHealthBoost);
		TestGame.Quit();
	}

	// A running booster keeps running, with its effect, on the next run.
	[Fact]
	public void RunningBoosterKeepsItsEffectOnTheNextRun()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		PlayerProfile.CurrentPlayer.Level = 15;
		Warehouse.PlayerWarehouse.AddItem(WarehouseItemType.Craft_CaffeineExtract, 1);
		var window = OpenWindow();
		var list = window.TimedBoostersPanel.boosterSelectionList;
		list.EquipmentList.GetComponentsInChildren<EquipmentUIItem>().First(c => c.ItemType == WarehouseItemType.Craft_CaffeineExtract).OnClick();
		list.EquipButtonClicked();
		Assert.True(HospitalGlobalEffects.Instance.StaffEnergyLossBlocked);
		TestGame.Quit();

		TestGame.StartLocal(folder);
		Assert.True(Slot(0).IsActive);
		Assert.Equal(WarehouseItemType.Craft_CaffeineExtract, Slot(0).GetCurrentEquipment());
		Assert.True(HospitalGlobalEffects.Instance.StaffEnergyLossBlocked);
		TestGame.Quit();
	}

	// A second booster slot is bought with diamonds; the next one is refused when they run short.
	[Fact]
	public void BoosterSlotBoughtWithDiamondsRefusedWhenShort()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		player.Level = 15;
		var slots = HospitalGlobalEffects.Instance.TimedBoosterSlots;
		int count = slots.BoosterSlots.Count;
		int price = slots.GetBoosterSlotUnlockPrice();
		player.PremiumMoney = price;
		var panel = UIController.Instance.GlobalEffectsController.TimedBoostersPanel;
		panel.OnUnlockSlotButtonClick();
		Assert.Equal(count + 1, slots.BoosterSlots.Count);
		Assert.Equal(0, player.PremiumMoney);
		panel.OnUnlockSlotButtonClick();
		Assert.Equal(count + 1, slots.BoosterSlots.Count);
		TestGame.Quit();
	}
}
