using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 3 (build rooms), 4 (place props) and 5 (expand the hospital), through the shop, the room
// panels, the movement bar and the block purchase panel as the player taps them.
public class BuildTests
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static PlayerProfile Player { get { return PlayerProfile.CurrentPlayer; } }

	static void ReachLevel(int level)
	{
		Player.ReceiveExp(HossimSettings.PlayerLevels[level - 1] - Player.Experience);
	}

	/// <summary>The game clock moves on (the player comes back later).</summary>
	internal static void TimePasses(double seconds)
	{
		TimeManager.ServerUTC = TimeManager.Now.AddSeconds(seconds);
		EngineHost.Step(2);
	}

	static Component ShopList(string name)
	{
		return (Component)typeof(ShopUIController).GetField(name, Any).GetValue(UIController.Instance.ShopUIController);
	}

	static ShopUIController OpenShop()
	{
		ShopUIController shop = UIController.Instance.ShopUIController;
		shop.OpenShopButtonClicked();
		return shop;
	}

	static ShopCardRoom RoomCard(ShopModeRooms tab, RoomType type)
	{
		OpenShop().ChangeRoomStoreMode((int)tab);
		return ShopList("roomListController").GetComponentsInChildren<ShopCardRoom>(true).Single(c => c.RoomType == type);
	}

	static ShopCardProp PropCard(ShopModeProps tab, int variation)
	{
		ShopUIController shop = OpenShop();
		shop.ChangeStoreMode(1);
		shop.ChangePropStoreMode((int)tab);
		return ShopList("propListController").GetComponentsInChildren<ShopCardProp>(true)
			.Single(c => (int)typeof(ShopCardProp).GetField("Variation", Any).GetValue(c) == variation);
	}

	/// <summary>The player taps the region's button in the hospital, which opens the block purchase panel.</summary>
	static PurchaseBlockPanel TapRegionButton(int region)
	{
		EngineHost.Step();
		BlockInfoButton button = UnityEngine.Object.FindObjectsOfType<BlockInfoButton>().Single(b => b.RegionId == region);
		Assert.Equal(LocalizationManager.GetText("BLOCK_PURCHASE_UI_EXPAND_BUTTON"), button.ButtonLabel.text);
		button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(UnityEngine.Object.FindObjectsOfType<DoozyUI.UIElement>().Single(e => e.elementName == "expand_hospital_dialog").isVisible);
		return UISingleton<PurchaseBlockPanel>.Instance;
	}

	static GameState State { get { return GameStateManager.Instance.CurrentGameState; } }

	static ItemMovementBar Bar { get { return UIController.Instance.MovementBar; } }

	static CanvasUI.RoomUIController RoomPanel { get { return UIController.Instance.RoomUIController; } }

	// A room bought in the shop (its card's info tells what it is) is put down, paid for,
	// built over its timer and opened with a tap.
	[Fact]
	public void RoomBoughtInShopIsBuiltAndOpened()
	{
		TestGame.StartLocal();
		ReachLevel(1);
		long money = Player.Money, exp = Player.Experience;

		ShopCardRoom card = RoomCard(ShopModeRooms.Utility, RoomType.HandymanCloset);
		card.InfoButtonClicked();
		Assert.Equal(RoomDefinition.GetRoomDescription(RoomType.HandymanCloset), UIPopup.Instance.PopupText.text);
		card.PurchaseButtonClicked();
		Assert.Equal(GameState.RoomPlacement, State);
		Bar.ConfirmButtonClicked();

		Room room = Assert.Single(RoomManager.ConstructionSites);
		Assert.True(room.IsUnderConstruction);
		Assert.Equal(money - RoomDefinition.GetRoomPrice(RoomType.HandymanCloset), Player.Money);
		GameController.Instance.DetailsTapped(room);
		Assert.False(room.IsRoomOpen);

		TimePasses(RoomManager.GetRoomConstructionTime(RoomType.HandymanCloset) + 1);
		GameController.Instance.DetailsTapped(room);
		Assert.True(room.IsRoomOpen);
		Assert.Contains(room, RoomManager.PlacedRooms);
		Assert.Empty(RoomManager.ConstructionSites);
		Assert.Equal(exp + room.GetPlacementExpReward(), Player.Experience);
		TestGame.Quit();
	}

	// A placed room is moved and turned, put in storage, and placed again from storage for free, opened at once.
	[Fact]
	public void RoomIsMovedRotatedStoredAndPlacedAgain()
	{
		TestGame.StartLocal();
		Room gp = RoomManager.GetPlacedRoomsOfType(RoomType.GP).Single();
		GridCell from = gp.CenterCell;
		ItemRotation rotation = gp.CurrentItemRotation;

		GameController.Instance.DetailsTapped(gp);
		RoomPanel.MoveButtonClicked();
		Assert.Equal(GameState.RoomMovement, State);
		GameController.Instance.MoveCurrentItemToCell(GridManager.Instance.GetGridCell(from.GridX, from.GridY - 6));
		Bar.RotateButtonClicked();
		Bar.ConfirmButtonClicked();
		Assert.Equal(GameState.Idle, State);
		Assert.Equal(from.GridY - 6, gp.CenterCell.GridY);
		Assert.NotEqual(rotation, gp.CurrentItemRotation);

		GameController.Instance.DetailsTapped(gp);
		RoomPanel.StoreButtonClicked();
		Assert.Empty(RoomManager.GetPlacedRoomsOfType(RoomType.GP));
		Assert.Equal(1, RoomManager.GetStoredRoomsOfType(RoomType.GP));

		long money = Player.Money;
		RoomCard(ShopModeRooms.Diagnostic, RoomType.GP).PurchaseButtonClicked();
		Bar.ConfirmButtonClicked();
		Room placed = RoomManager.GetPlacedRoomsOfType(RoomType.GP).Single();
		Assert.True(placed.IsRoomOpen);
		Assert.Empty(RoomManager.StoredRooms);
		Assert.Equal(money, Player.Money);
		TestGame.Quit();
	}

	// The upgrade panel takes the coins and the room goes up a level when the upgrade timer ends.
	[Fact]
	public void RoomUpgradeFinishesAfterItsTimer()
	{
		TestGame.StartLocal();
		ReachLevel(4);
		Room gp = RoomManager.GetPlacedRoomsOfType(RoomType.GP).Single();
		long money = Player.Money;
		int cost = gp.GetUpgradeCost();

		GameController.Instance.DetailsTapped(gp);
		RoomPanel.UpgradeButtonClicked();
		UIController.Instance.RoomUpgradeUIController.UpgradeButtonClicked();
		Assert.True(gp.IsBeingUpgraded);
		Assert.Equal(money - cost, Player.Money);

		TimePasses(RoomManager.GetRoomUpgradeTime(0) + 1);
		Assert.False(gp.IsBeingUpgraded);
		Assert.Equal(1, gp.Level);
		TestGame.Quit();
	}

	// Finishing a construction at once needs the diamonds; without them the room stays a building site.
	[Fact]
	public void InstantConstructionNeedsDiamonds()
	{
		TestGame.StartLocal();
		ReachLevel(3);
		RoomCard(ShopModeRooms.Utility, RoomType.Toilet).PurchaseButtonClicked();
		Bar.ConfirmButtonClicked();
		Room toilet = RoomManager.ConstructionSites.Single();
		int cost = toilet.InstantConstructionCost;
		Assert.True(cost > 0);
		GameController.Instance.DetailsTapped(toilet);

		Player.PremiumMoney = cost - 1;
		RoomPanel.InstantFinishButtonClicked();
		Assert.True(toilet.IsUnderConstruction);
		Assert.Equal(cost - 1, Player.PremiumMoney);

		Player.PremiumMoney = cost;
		RoomPanel.InstantFinishButtonClicked();
		Assert.True(toilet.IsRoomOpen);
		Assert.Equal(0, Player.PremiumMoney);
		TestGame.Quit();
	}

	// A room the player can't pay for is not placed, and only one room is built at a time.
	[Fact]
	public void RoomShopRefusesWithoutCoinsAndWhileAnotherRoomIsBuilt()
	{
		TestGame.StartLocal();
		ReachLevel(3);
		Player.Money = RoomDefinition.GetRoomPrice(RoomType.HandymanCloset) - 1;
		RoomCard(ShopModeRooms.Utility, RoomType.HandymanCloset).PurchaseButtonClicked();
		Assert.Equal(GameState.Idle, State);
		Assert.Empty(RoomManager.ConstructionSites);

		Player.Money = 10000;
		RoomCard(ShopModeRooms.Utility, RoomType.HandymanCloset).PurchaseButtonClicked();
		Bar.ConfirmButtonClicked();
		RoomCard(ShopModeRooms.Utility, RoomType.Toilet).PurchaseButtonClicked();
		Assert.Equal(GameState.Idle, State);
		Assert.Single(RoomManager.ConstructionSites);
		Assert.Equal(10000 - RoomDefinition.GetRoomPrice(RoomType.HandymanCloset), Player.Money);
		TestGame.Quit();
	}

	// A room can't be put down over another; cancelling the move puts it back where it was.
	[Fact]
	public void RoomCannotBePutDownOverAnotherRoom()
	{
		TestGame.StartLocal();
		Room gp = RoomManager.GetPlacedRoomsOfType(RoomType.GP).Single();
		Room pharmacy = RoomManager.GetPlacedRoomsOfType(RoomType.Pharmacy).Single();
		GridCell from = gp.CenterCell;

		GameController.Instance.DetailsTapped(gp);
		RoomPanel.MoveButtonClicked();
		GameController.Instance.MoveCurrentItemToCell(pharmacy.CenterCell);
		Bar.ConfirmButtonClicked();
		Assert.Equal(GameState.RoomMovement, State);

		Bar.CancelButtonClicked();
		Assert.Equal(GameState.Idle, State);
		Assert.Same(from, gp.CenterCell);
		Assert.Contains(gp, RoomManager.PlacedRooms);
		TestGame.Quit();
	}

	// A bench bought in the shop is put down and paid for, then moved and turned.
	[Fact]
	public void PropBoughtInShopIsPlacedMovedAndRotated()
	{
		TestGame.StartLocal();
		ReachLevel(1);
		long money = Player.Money;

		PropCard(ShopModeProps.Chairs, 0).PurchaseButtonClicked();
		Assert.Equal(GameState.PropPlacement, State);
		Bar.ConfirmButtonClicked();
		Prop bench = PropManager.GetPlacedPropsOfType(PropType.WaitingBench).Single();
		Assert.Contains(bench, PropManager.GetCorridorProps());
		Assert.Equal(money - PropDefinition.GetPropPrice(PropType.WaitingBench, 0), Player.Money);

		GridCell from = bench.CenterCell;
		ItemRotation rotation = bench.CurrentItemRotation;
		Assert.True(GameController.Instance.BeginItemMovement(bench));
		GameController.Instance.MoveCurrentItemToCell(GridManager.Instance.GetGridCell(from.GridX, from.GridY + 2));
		Bar.RotateButtonClicked();
		Bar.ConfirmButtonClicked();
		Assert.Equal(GameState.Idle, State);
		Assert.Equal(from.GridY + 2, bench.CenterCell.GridY);
		Assert.NotEqual(rotation, bench.CurrentItemRotation);
		TestGame.Quit();
	}

	// Selling a prop from the movement bar removes it and refunds part of its price.
	[Fact]
	public void SoldPropIsRemovedAndRefunded()
	{
		TestGame.StartLocal();
		ReachLevel(5);
		PropCard(ShopModeProps.Bins, 0).PurchaseButtonClicked();
		Bar.ConfirmButtonClicked();
		Prop bin = PropManager.GetPlacedPropsOfType(PropType.Bin).Single();
		long money = Player.Money;

		GameController.Instance.BeginItemMovement(bin);
		Bar.StoreButtonClicked();
		Assert.Empty(PropManager.GetPlacedPropsOfType(PropType.Bin));
		Assert.Equal(money + bin.GetRefundAmount(), Player.Money);
		Assert.True(bin.GetRefundAmount() > 0);
		TestGame.Quit();
	}

	// A prop bought with diamonds the player lacks, or not yet unlocked, is refused and nothing is paid.
	[Fact]
	public void PropShopRefusesWithoutDiamondsOrLevel()
	{
		TestGame.StartLocal();
		ReachLevel(4);
		Player.PremiumMoney = 0;
		long money = Player.Money;

		PropCard(ShopModeProps.Chairs, 2).PurchaseButtonClicked();   // a bench for diamonds
		Assert.Equal(GameState.Idle, State);
		PropCard(ShopModeProps.Chairs, 4).PurchaseButtonClicked();   // unlocked at a later level
		Assert.Equal(GameState.Idle, State);
		Assert.Empty(PropManager.GetPlacedPropsOfType(PropType.WaitingBench));
		Assert.Equal(money, Player.Money);
		TestGame.Quit();
	}

	// The next region is bought with coins and blueprints from its button in the hospital, and its blocks open.
	[Fact]
	public void RegionIsBoughtWithCoinsAndBlueprints()
	{
		TestGame.StartLocal();
		ReachLevel(BlockManager.Instance.GetBlockRegionUnlockLevel(1));
		Player.Money = 10000;
		Warehouse.PlayerWarehouse.AddItem(WarehouseItemType.Misc_Blueprint, BlockManager.Instance.GetBlockBlueprintsPrice(1));
		int opened = BlockManager.Instance.GetOpenedBlocks().Count;

		TapRegionButton(1).PurchaseButtonClicked();
		Assert.True(BlockManager.Instance.IsRegionPurchased(1));
		Assert.Equal(opened + BlockManager.Instance.GetBlocksInRegion(1).Count, BlockManager.Instance.GetOpenedBlocks().Count);
		Assert.Equal(10000 - BlockManager.Instance.GetBlockRegionPrice(1), Player.Money);
		Assert.Equal(0, Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint));
		TestGame.Quit();
	}

	// A region above the player's level can't be bought; missing blueprints are paid with diamonds once confirmed.
	[Fact]
	public void RegionNeedsLevelAndMissingBlueprintsCostDiamonds()
	{
		TestGame.StartLocal();
		Player.Money = 10000;
		TapRegionButton(1).PurchaseButtonClicked();
		Assert.False(BlockManager.Instance.IsRegionPurchased(1));
		Assert.Equal(10000, Player.Money);

		ReachLevel(BlockManager.Instance.GetBlockRegionUnlockLevel(1));
		Player.PremiumMoney = 1000;
		TapRegionButton(1).PurchaseButtonClicked();
		Assert.False(BlockManager.Instance.IsRegionPurchased(1));
		GenericAdvisorDialog.Instance.OnConfirmClick();
		Assert.True(BlockManager.Instance.IsRegionPurchased(1));
		Assert.True(Player.PremiumMoney < 1000);
		Assert.Equal(10000 - BlockManager.Instance.GetBlockRegionPrice(1), Player.Money);
		TestGame.Quit();
	}
}
