using System.Linq;
using Xunit;

public class StartTests
{
	// With no server the game falls back to local play and a new player gets the starting layout.
	[Fact]
	public void WithoutServerFallsBackToLocalPlayWithStartingLayout()
	{
		TestGame.StartLocal();
		Assert.True(GameStateManager.LocalPlay);
		var types = RoomManager.PlacedRooms.Select(r => r.RoomType).ToList();
		Assert.Contains(RoomType.Reception, types);
		Assert.Contains(RoomType.GP, types);
		Assert.Contains(RoomType.Pharmacy, types);
		TestGame.Quit();
	}

	// Against the server stand-in a new device registers, logs in and loads its hospital.
	[Fact]
	public void AgainstServerRegistersLogsInAndLoads()
	{
		OnlineTests.WithServer(server =>
		{
			TestGame.Start(TestGame.NewDataFolder(), server, true);
			Assert.False(GameStateManager.LocalPlay);
			Assert.True(GameStateManager.Instance.IsLoggedIn);
			Assert.Equal("1", PlayerProfile.CurrentPlayer.Id);
			TestGame.Quit();
		});
	}
}
