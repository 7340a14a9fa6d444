using System.Linq;
using UnityEngine;
using Xunit;

public class FilthTests
{
	/// <summary>The player buys a handyman closet, finishes it for a diamond and hires a handyman for it.</summary>
	static Handyman BuildClosetWithHandyman()
	{
		Assert.True(GameController.Instance.BuyNewRoom(RoomType.HandymanCloset));
		Assert.True(GameController.Instance.PlaceCurrentItem());
		GameController.Instance.DetailsTapped(RoomManager.ConstructionSites.First(r => r.RoomType == RoomType.HandymanCloset));
		UIController.Instance.RoomUIController.InstantFinishButtonClicked();
		EngineHost.Step();
		Room closet = StaffTests.HireAndAssign(RoomType.HandymanCloset);
		return (Handyman)closet.StaffSlots[0].Staff;
	}

	// Patients walking the corridors leave filth; the handyman of the new closet cleans it,
	// using up his supplies.
	[Fact]
	public void HandymanCleansTheFilthPatientsLeave()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		StaffTests.HireAndAssign(RoomType.Pharmacy);   // patients keep coming: none stays blocked for want of the pharmacy
		Handyman handyman = BuildClosetWithHandyman();
		float supplies = handyman.Supplies;

		GridCell dirty = null;
		Assert.True(PatientTests.PlayUntil(() => (dirty = FilthManager.FilthyCells.Values.SelectMany(c => c).FirstOrDefault()) != null, 1200), "no filth");
		Assert.True(PatientTests.PlayUntil(() => dirty.Filth == 0, 300), "the filth was not cleaned");
		Assert.DoesNotContain(dirty, FilthManager.FilthyCells[dirty.BlockRegion]);
		Assert.True(handyman.Supplies < supplies);
		TestGame.Quit();
	}

	// A worn-out GP breaks down after its next treatment and stays broken while there is no
	// handyman; once one is hired he walks over and repairs it to full condition.
	[Fact]
	public void BrokenRoomWaitsForAHandymanWhoRepairsIt()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		Room gp = RoomManager.PlacedRooms.First(r => r.RoomType == RoomType.GP);
		gp.RoomCondition = HossimSettings.ConditionCostPerPatient;
		Assert.True(PatientTests.PlayUntil(() => gp.IsBrokenDown, 600), "the GP did not break down");
		PatientTests.PlayUntil(() => false, 30);
		Assert.True(gp.IsBrokenDown);
		Assert.Null(gp.FixingHandyman);

		Handyman handyman = BuildClosetWithHandyman();
		Assert.True(PatientTests.PlayUntil(() => gp.FixingHandyman == handyman, 60), "no handyman was sent");
		Assert.True(PatientTests.PlayUntil(() => !gp.IsBrokenDown, 300), "the GP was not repaired");
		Assert.Equal(HossimSettings.MaxRoomCondition, gp.RoomCondition);
		TestGame.Quit();
	}
}
