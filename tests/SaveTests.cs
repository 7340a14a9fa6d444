using System.Linq;
using UnityEngine;
using Xunit;

// The game saves locally and to the server (autosave, and on leaving); the next start on the
// same device gives the hospital and the player back.
public class SaveTests
{
	static PlayerProfile Player { get { return PlayerProfile.CurrentPlayer; } }

	/// <summary>Buys a bench and puts it down where the game offers; gives its cell.</summary>
	static GridCell PlaceBench()
	{
		Player.ReceiveExp(HossimSettings.PlayerLevels[0] - Player.Experience);
		Assert.True(GameController.Instance.BuyNewProp(PropType.WaitingBench, 0));
		Assert.True(GameController.Instance.PlaceCurrentItem());
		return PropManager.GetPlacedPropsOfType(PropType.WaitingBench).Single().CenterCell;
	}

	static void AssertBenchAt(GridCell cell)
	{
		GridCell now = PropManager.GetPlacedPropsOfType(PropType.WaitingBench).Single().CenterCell;
		Assert.Equal(cell.GridX, now.GridX);
		Assert.Equal(cell.GridY, now.GridY);
	}

	// In local play the hospital and the player saved on leaving come back on the next start.
	[Fact]
	public void LocalPlayRestoresHospitalAndPlayerOnNextStart()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		GridCell bench = PlaceBench();
		Player.ReceiveMoney(1234);
		long money = Player.Money, exp = Player.Experience;
		TestGame.Quit();

		TestGame.StartLocal(folder);
		Assert.True(GameStateManager.LocalPlay);
		Assert.Equal(money, Player.Money);
		Assert.Equal(exp, Player.Experience);
		AssertBenchAt(bench);
		Assert.Equal(3, RoomManager.PlacedRooms.Count);
		TestGame.Quit();
	}

	// Against the server, what is saved on leaving comes back from the server on the device's next start.
	[Fact]
	public void ServerGivesSavedHospitalBackOnNextStart()
	{
		OnlineTests.WithServer(server =>
		{
			string folder = TestGame.NewDataFolder();
			TestGame.Start(folder, server, true);
			string id = Player.Id;
			GridCell bench = PlaceBench();
			Player.ReceiveMoney(1234);
			long money = Player.Money;
			TestGame.Quit();

			// only the server's copy is left
			PlayerPrefsManager.SetSavedHospital(null);
			PlayerPrefsManager.SetSavedPlayer(null);
			PlayerPrefsManager.Commit();

			TestGame.Start(folder, server, true);
			Assert.False(GameStateManager.LocalPlay);
			Assert.Equal(id, Player.Id);
			Assert.Equal(money, Player.Money);
			AssertBenchAt(bench);
			TestGame.Quit();
		});
	}

	// The local autosave runs while playing, so progress survives the app being killed.
	[Fact]
	public void LocalAutosaveKeepsProgressWhenTheAppIsKilled()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		Player.ReceiveMoney(1234);
		long money = Player.Money;
		EngineHost.RunSeconds(31);
		EngineHost.Reset();

		TestGame.StartLocal(folder);
		Assert.Equal(money, Player.Money);
		TestGame.Quit();
	}

	// A local save changed outside the game (its checksum no longer matches) is not used; the server's is.
	[Fact]
	public void TamperedLocalSaveIsIgnoredForTheServerSave()
	{
		OnlineTests.WithServer(server =>
		{
			string folder = TestGame.NewDataFolder();
			TestGame.Start(folder, server, true);
			long money = Player.Money;
			TestGame.Quit();

			string saved = PlayerPrefsManager.GetSavedPlayer();
			PlayerPrefsManager.SetSavedPlayer(saved.Replace("\"money\":" + money, "\"money\":" + (money + 99999)), false);
			PlayerPrefsManager.Commit();
			Assert.False(LoginController.VerifyLocalSave());

			TestGame.Start(folder, server, true);
			Assert.Equal(money, Player.Money);
			TestGame.Quit();
		});
	}

	// Progress made in local play while the server was out of reach is kept when the server is back.
	[Fact]
	public void ProgressMadeOfflineIsKeptWhenTheServerIsBack()
	{
		OnlineTests.WithServer(server =>
		{
			string folder = TestGame.NewDataFolder();
			TestGame.Start(folder, server, true);
			string id = Player.Id;
			TestGame.Quit();

			TestGame.StartLocal(folder);
			Assert.True(GameStateManager.LocalPlay);
			Player.ReceiveMoney(1234);
			long money = Player.Money;
			TestGame.Quit();

			TestGame.Start(folder, server, true);
			Assert.False(GameStateManager.LocalPlay);
			Assert.Equal(id, Player.Id);
			Assert.Equal(money, Player.Money);
			TestGame.Quit();
		});
	}

	// A room left building is restored with its timer, and finishes building after the restart.
	[Fact]
	public void RestoredConstructionSiteFinishesItsTimer()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		Player.ReceiveExp(HossimSettings.PlayerLevels[0] - Player.Experience);
		Assert.True(GameController.Instance.BuyNewRoom(RoomType.HandymanCloset));
		Assert.True(GameController.Instance.PlaceCurrentItem());
		TestGame.Quit();

		TestGame.StartLocal(folder);
		Room site = RoomManager.ConstructionSites.Single();
		Assert.Equal(RoomType.HandymanCloset, site.RoomType);
		Assert.True(site.IsUnderConstruction);
		BuildTests.TimePasses(RoomManager.GetRoomConstructionTime(RoomType.HandymanCloset) + 1);
		Assert.False(site.IsUnderConstruction);
		Assert.True(site.CanBeOpened());
		TestGame.Quit();
	}
}
