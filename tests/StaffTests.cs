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

	// Job 6: the player hires a nurse from the pharmacy's staff panel and puts her in the pharmacy:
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

	// Job 6: a player who can't pay for the candidate is refused: nothing is spent and nobody is hired.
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

	// Job 6: from the staff panel the player sends a doctor who has worked a while to rest (his room
	// stops taking patients) and calls him back to work early, which costs him happiness.
	[Fact]
	public void DoctorSentToRestAndCalledBackLosesHappiness()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		var doctor = (Doctor)StaffManager.Instance.GetStaffMembersOfType(PersonType.Doctor)[0];
		Assert.True(PatientTests.PlayUntil(() => doctor.CurrentEnergy < doctor.GetTotalStamina() && !doctor.IsResting, 300), "the doctor did not work");
		var panel = StaffPanelController.Instance;
		panel.ToggleVisibility(true);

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
}
