using System.Linq;
using DoozyUI;
using UnityEngine;
using Xunit;

// The player's taps and drags on the hospital itself, through the pointer (InputManager).
public class InputTests
{
	static GameController Game { get { return GameController.Instance; } }

	static GameState State { get { return GameStateManager.Instance.CurrentGameState; } }

	static Vector2 ScreenPoint(Vector3 world)
	{
		return Camera.main.WorldToScreenPoint(world);
	}

	static void Tap(Vector3 world)
	{
		EngineHost.PressPointer(ScreenPoint(world));
		EngineHost.Step();
		EngineHost.ReleasePointer();
		EngineHost.Step();
	}

	static void Drag(Vector3 from, Vector3 to)
	{
		DragOnScreen(ScreenPoint(from), ScreenPoint(to));
	}

	static void DragOnScreen(Vector2 from, Vector2 to)
	{
		EngineHost.PressPointer(from);
		EngineHost.Step();
		EngineHost.MovePointer(to);
		EngineHost.Step();
		EngineHost.ReleasePointer();
		EngineHost.Step();
	}

	// Drags that take nothing with them (no prop or selected room where they start) pan the camera
	// until the world point is at the screen's centre.
	static void PanTo(Vector3 world)
	{
		Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);
		for (int i = 0; i < 10 && (ScreenPoint(world) - centre).magnitude > 1f; i++)
		{
			DragOnScreen(Vector2.MoveTowards(centre, ScreenPoint(world), 400f), centre);
		}
	}

	static GridCell Cell(GridCell from, int dy)
	{
		return GridManager.Instance.GetGridCell(from.GridX, from.GridY + dy);
	}

	// Drags on the floor bring the GP and the Pharmacy, beyond the first view's right edge, into
	// view; a tap on a room opens its room panel, a tap on nothing closes it; during the first
	// guided tutorial the GP isn't its target and can't be selected.
	[Fact]
	public void TapOnRoomOpensItsPanel()
	{
		TestGame.StartLocal();
		Room gp = RoomManager.GetPlacedRoomsOfType(RoomType.GP).Single();
		Room pharmacy = RoomManager.GetPlacedRoomsOfType(RoomType.Pharmacy).Single();
		PanTo(gp.Position);
		Tap(gp.Position);
		Assert.Null(Game.CurrentRoom);

		PatientTests.SkipTutorials();
		PanTo(pharmacy.Position);
		Tap(pharmacy.Position);
		Assert.Same(pharmacy, Game.CurrentRoom);
		Assert.Equal(GameState.RoomDetails, State);
		UIElement panel = UIController.Instance.RoomUIController.GetComponent<UIElement>();
		Assert.True(panel.isVisible);

		Tap(Cell(pharmacy.CenterCell, -8).Position);
		EngineHost.Step();
		Assert.Null(Game.CurrentRoom);
		Assert.False(panel.isVisible);
		TestGame.Quit();
	}

	// A tap on a patient opens the patient panel for him.
	[Fact]
	public void TapOnPatientOpensPatientPanel()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		Assert.True(PatientTests.PlayUntil(() => PersonManager.PatientsInHospital.Any(), 300), "no patient came");
		Patient patient = PersonManager.PatientsInHospital.First();
		Tap(patient.Position);
		Assert.IsType<Patient>(Game.CurrentPerson);
		Assert.Equal(GameState.PersonDetails, State);
		Assert.True(UIController.Instance.PatientInfoController.GetComponent<UIElement>().isVisible);
		TestGame.Quit();
	}

	// A drag on the selected room begins its move and puts it on the cell under the pointer; a
	// second drag of the room being moved takes it on; the movement bar puts it down there.
	[Fact]
	public void DraggedRoomIsMovedToCellUnderPointer()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		Room gp = RoomManager.GetPlacedRoomsOfType(RoomType.GP).Single();
		GridCell from = gp.CenterCell;
		PanTo(gp.Position);
		Tap(gp.Position);

		Drag(gp.Position, Cell(from, -3).Position);
		Assert.Equal(GameState.RoomMovement, State);
		Assert.Same(Cell(from, -3), gp.CenterCell);
		Drag(gp.Position, Cell(from, -6).Position);
		Assert.Same(Cell(from, -6), gp.CenterCell);

		UIController.Instance.MovementBar.ConfirmButtonClicked();
		Assert.Equal(GameState.Idle, State);
		Assert.Same(Cell(from, -6), gp.CenterCell);
		TestGame.Quit();
	}

	// A placed prop is dragged onto a room's cell, then from under the room to another cell, and
	// put down there with the movement bar.
	[Fact]
	public void DraggedPropIsMovedAndPutDown()
	{
		TestGame.StartLocal();
		PatientTests.SkipTutorials();
		Assert.True(Game.BuyNewProp(PropType.WaitingBench, 0));   // the shop card's purchase
		UIController.Instance.UpdateUIState();
		UIController.Instance.MovementBar.ConfirmButtonClicked();
		Prop bench = PropManager.GetPlacedPropsOfType(PropType.WaitingBench).Single();
		GridCell from = bench.CenterCell;
		Room reception = RoomManager.GetPlacedRoomsOfType(RoomType.Reception).Single();

		Drag(bench.Position, reception.Position);
		Assert.Same(reception.CenterCell, bench.CenterCell);
		Drag(bench.Position, Cell(from, 2).Position);
		Assert.Equal(GameState.PropMovement, State);
		Assert.True(UIController.Instance.MovementBar.gameObject.activeSelf);
		UIController.Instance.MovementBar.ConfirmButtonClicked();
		Assert.Equal(GameState.Idle, State);
		Assert.Same(Cell(from, 2), bench.CenterCell);
		TestGame.Quit();
	}

	// In a visited neighbour's hospital a tap on his room selects nothing.
	[Fact]
	public void TapInVisitedHospitalSelectsNothing()
	{
		OnlineTests.WithServer(server =>
		{
			OnlineTests.StartDevice(TestGame.NewDataFolder(), server);
			TestGame.Quit();
			OnlineTests.StartDevice(TestGame.NewDataFolder(), server);
			PatientTests.SkipTutorials();
			NeighbourRequestManager.Instance.RequestFetchNeighbour("1", null, "neighbour");
			Assert.True(EngineHost.RunUntil(() => GameStateManager.IsVisitingHospital && GameStateManager.HospitalLoadedSuccessfully, 20f), "the visit did not load");
			Room gp = RoomManager.GetPlacedRoomsOfType(RoomType.GP).Single();
			PanTo(gp.Position);
			Tap(gp.Position);
			Assert.Null(Game.CurrentRoom);
			Assert.Equal(GameState.Idle, State);
			TestGame.Quit();
		});
	}
}
