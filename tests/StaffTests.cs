using System.Linq;
using UnityEngine;
using Xunit;

public class StaffTests
{
	/// <summary>The player taps the room, its staff button, hire, and the first candidate's hire button, then assigns the new hire.</summary>
	internal static Room HireAndAssign(RoomType roomType)
	{
		Room room = RoomManager.PlacedRooms.First(r => r.RoomType == roomType);
		Hire(room);
		var staff = StaffManager.Instance.GetInactiveStaffMembersOfType(room.StaffSlots[0].GetStaffMemberType()).First();
		UIController.Instance.RoomStaffUIController.StaffSelectionButtonClicked(staff);
		return room;
	}

	static void Hire(Room room)
	{
		GameController.Instance.DetailsTapped(room);
		UIController.Instance.RoomUIController.StaffButtonClicked();
		UIController.Instance.RoomStaffUIController.HireButtonClicked();
		UIController.Instance.StaffHiringUIController.StaffSelectedPanel.HireButtonClicked();
	}

	// The player hires a nurse from the pharmacy's staff panel and puts her in the pharmacy:
	// her price is paid, she leaves the hiring list and the pharmacy starts working.
	[Fact]
	public void HiringANurseForThePharmacyPaysAndOpensIt()
	{
		TestGame.StartLocal();
		EngineHost.Step();
		var player = PlayerProfile.CurrentPlayer;
		long money = player.Money;
		var candidate = StaffHiringManager.NurseSelection[0];
		Room pharmacy = RoomManager.PlacedRooms.First(r => r.RoomType == RoomType.Pharmacy);
		Assert.False(pharmacy.IsRoomActive);

		HireAndAssign(RoomType.Pharmacy);
		Assert.Equal(money - candidate.GetStaffCost(), player.Money);
		Assert.DoesNotContain(candidate, StaffHiringManager.NurseSelection);
		Assert.Equal(PersonType.Nurse, pharmacy.StaffSlots[0].Staff.PersonType);
		Assert.True(pharmacy.IsRoomActive);
		TestGame.Quit();
	}

	// A player who can't pay for the candidate is refused: nothing is spent and nobody is hired.
	[Fact]
	public void HiringWithoutTheMoneyIsRefused()
	{
		TestGame.StartLocal();
		EngineHost.Step();
		var player = PlayerProfile.CurrentPlayer;
		var candidate = StaffHiringManager.NurseSelection[0];
		Assert.True(player.Pay(player.Money - candidate.GetStaffCost() + 1, Currency.Regular));
		long money = player.Money;

		Hire(RoomManager.PlacedRooms.First(r => r.RoomType == RoomType.Pharmacy));
		Assert.Equal(money, player.Money);
		Assert.Contains(candidate, StaffHiringManager.NurseSelection);
		Assert.Empty(StaffManager.Instance.GetStaffMembersOfType(PersonType.Nurse));
		TestGame.Quit();
	}

	// From the staff panel the player sends a doctor who has worked a while to rest (his room
	// stops taking patients) and calls him back to work early, which costs him happiness.
	[Fact]
	public void DoctorSentToRestAndCalledBackLosesHappiness()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		var doctor = (Doctor)StaffManager.Instance.GetStaffMembersOfType(PersonType.Doctor)[0];
		Assert.True(PatientTests.PlayUntil(() => doctor.CurrentEnergy < doctor.GetTotalStamina() && !doctor.IsResting, 300), "the doctor did not work");
		var panel = StaffPanelController.Instance;
		UIController.Instance.MainUIController.StaffPanelButtonClicked();

		panel.RestButtonClicked();
		Assert.True(doctor.IsResting);
		Assert.True(doctor.AssignedRoom.IsStaffMemberResting());
		float happiness = doctor.Happiness;
		int missing = doctor.GetTotalStamina() - (int)doctor.CurrentEnergy;
		panel.RestButtonClicked();
		Assert.False(doctor.IsResting);
		Assert.Equal(happiness - HossimSettings.ForceWorkHappinessLossPerEnergy * missing, doctor.Happiness);
		TestGame.Quit();
	}

	// A doctor tired and unhappy from his treatments is picked in the staff panel; the player
	// opens the booster slot, picks the herbal tea he holds and gives it: the tea leaves the
	// warehouse and the doctor's energy and happiness rise by its bonus.
	[Fact]
	public void StaffBoosterFromThePanelRestoresEnergyAndHappiness()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		var doctor = (Doctor)StaffManager.Instance.GetStaffMembersOfType(PersonType.Doctor)[0];
		int stamina = doctor.GetTotalStamina();
		Assert.True(PatientTests.PlayUntil(() => doctor.Happiness <= doctor.MaxHappiness - 5 && !doctor.IsResting, 600), "the doctor did not work");
		var panel = StaffPanelController.Instance;
		var list = panel.EquippableItemsPanel;
		var warehouse = Warehouse.PlayerWarehouse;
		warehouse.AddItem(WarehouseItemType.Booster_HerbalTea, 2);
		UIController.Instance.MainUIController.StaffPanelButtonClicked();
		float energy = doctor.CurrentEnergy, happiness = doctor.Happiness;

		panel.BoosterSlotClicked();
		list.EquipmentList.GetComponentsInChildren<EquipmentUIItem>().First(c => c.ItemType == WarehouseItemType.Booster_HerbalTea).OnClick();
		list.EquipButtonClicked();
		Assert.Equal(1, warehouse.GetItemStocks(WarehouseItemType.Booster_HerbalTea));
		Assert.Equal(Mathf.Min(stamina, energy + 10), doctor.CurrentEnergy, 3);
		Assert.Equal(happiness + 5, doctor.Happiness, 3);
		TestGame.Quit();
	}

	// An epic gift box's doctor gear lands in the warehouse beside a handyman's drill;
	// in the staff panel the player taps the first doctor's first gear slot, which offers the doctor's
	// gear but not the drill, picks the gear and equips it: it leaves the warehouse, the doctor's stats
	// rise by its bonus, an equip quest counts it and the next run keeps it on him.
	[Fact]
	public void GiftBoxGearEquippedOnADoctorFromTheStaffPanelIsKept()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		var warehouse = Warehouse.PlayerWarehouse;
		var gear = WarehouseItemType.NONE;
		while (gear == WarehouseItemType.NONE)   // the box's own draw, till it gives doctor's gear
		{
			GiftManager.Instance.AddGiftBox(GiftBoxType.Epic);
			foreach (var reward in GiftManager.Instance.GetGiftBoxRewards(GiftBoxType.Epic)) reward.OpenPackage();
			GiftManager.Instance.GiftBoxRewardsReceived(GiftBoxType.Epic);
			gear = EnumUtil.GetValues<WarehouseItemType>().FirstOrDefault(i => warehouse.GetItemStocks(i) > 0 && i.ToString().StartsWith("Doctor_"));
		}
		warehouse.AddItem(WarehouseItemType.Handyman_PowerDrill, 1);
		int stock = warehouse.GetItemStocks(gear);
		var definition = WarehouseItemDefinition.GetItemDefinition(gear);
		UIController.Instance.MainUIController.StaffPanelButtonClicked();
		var panel = StaffPanelController.Instance;
		var doctor = (Doctor)panel.StaffListController.GetSelectedStaff();
		int skill = doctor.GetTotalSkill(), charisma = doctor.GetTotalCharisma(), stamina = doctor.GetTotalStamina();
		var goal = new EquipItemQuestGoal { TargetSlotType = EquipmentSlotType.Doctor, TargetGoal = 1 };
		QuestManager.ActiveQuests[0].QuestGoals.Add(goal);   // a quest that asks for it (the game's own quests don't yet)

		panel.SelectedStaffInfoPanel.EquipmentSlotsParent.GetComponentsInChildren<EquipmentSlotUIItem>()[0].OnButtonClick();
		var list = panel.EquippableItemsPanel;
		var cells = list.EquipmentList.GetComponentsInChildren<EquipmentUIItem>();
		Assert.DoesNotContain(cells, c => c.ItemType == WarehouseItemType.Handyman_PowerDrill);
		cells.First(c => c.ItemType == gear).OnClick();
		list.EquipButtonClicked();
		Assert.Equal(stock - 1, warehouse.GetItemStocks(gear));
		Assert.Equal(gear, doctor.EquipmentSlots[0].GetCurrentEquipment());
		Assert.Equal(skill + definition.SkillBonus, doctor.GetTotalSkill());
		Assert.Equal(charisma + definition.CharismaBonus, doctor.GetTotalCharisma());
		Assert.Equal(stamina + definition.StaminaBonus, doctor.GetTotalStamina());
		Assert.Equal(1, goal.EquippedItemsCount);
		TestGame.Quit();

		TestGame.StartLocal(folder);
		doctor = (Doctor)StaffManager.Instance.GetStaffMembersOfType(PersonType.Doctor).First(d => d.PersonId == doctor.PersonId);
		Assert.Equal(gear, doctor.EquipmentSlots[0].GetCurrentEquipment());
		Assert.Equal(skill + definition.SkillBonus, doctor.GetTotalSkill());
		Assert.Equal(stock - 1, Warehouse.PlayerWarehouse.GetItemStocks(gear));
		TestGame.Quit();
	}
}
