using System.Linq;
using UnityEngine;
using Xunit;

public class WarehouseTests
{
	// The game clock runs on the machine's clock: time passing is the clock moving on while the game runs.
	internal static void Pass(float seconds)
	{
		TimeManager.ServerUTC = TimeManager.Now.AddSeconds(seconds);
		EngineHost.Step(2);
	}

	static WarehouseUIItemProducableItem Tile(WarehouseShopUIController shop, WarehouseItemType item)
	{
		return shop.ProducableItemsList.GetComponentsInChildren<WarehouseUIItemProducableItem>().First(t => t.ItemType == item);
	}

	static int Stock(WarehouseItemType item)
	{
		return Warehouse.PlayerWarehouse.GetItemStocks(item);
	}

	// A supply ordered in the medical store is paid in coins, made in a production slot,
	// claimed into the warehouse when done, and still there on the next run.
	[Fact]
	public void OrderedSupplyIsMadeClaimedAndKeptForTheNextRun()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		var player = PlayerProfile.CurrentPlayer;
		long money = player.Money;
		var shop = UIController.Instance.WarehouseShopController;
		UIController.Instance.MainUIController.MedicalStoreButtonClicked();
		Tile(shop, WarehouseItemType.Booster_HerbalTea).OnClick();
		Assert.Equal(money - (long)WarehouseItemDefinition.GetItemPrice(WarehouseItemType.Booster_HerbalTea), player.Money);

		var slot = shop.ProductionSlotsList.GetComponentsInChildren<WarehouseProductionSlotUIItem>().First();
		Assert.Equal(WarehouseItemType.Booster_HerbalTea, slot.ItemInProduction);
		slot.OnClaimButtonClick();
		Assert.Equal(0, Stock(WarehouseItemType.Booster_HerbalTea));
		Pass(WarehouseItemDefinition.GetItemProductionTime(WarehouseItemType.Booster_HerbalTea));
		slot.OnClaimButtonClick();
		Assert.Equal(1, Stock(WarehouseItemType.Booster_HerbalTea));
		Assert.Equal(WarehouseItemType.NONE, slot.ItemInProduction);
		TestGame.Quit();

		TestGame.StartLocal(folder);
		Assert.Equal(1, Stock(WarehouseItemType.Booster_HerbalTea));
		TestGame.Quit();
	}

	// An order is refused, and nothing is paid, when the coins are short or every slot is
	// busy; a slot unlocked with diamonds takes the next one.
	[Fact]
	public void OrderRefusedWhenCoinsShortOrEverySlotBusyUntilASlotIsUnlocked()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		var production = Warehouse.PlayerWarehouse.Production;
		var shop = UIController.Instance.WarehouseShopController;
		UIController.Instance.MainUIController.MedicalStoreButtonClicked();
		var tea = Tile(shop, WarehouseItemType.Booster_HerbalTea);

		player.Money = 10;
		tea.OnClick();
		Assert.Equal(10, player.Money);
		Assert.True(production.ProductionSlots.All(s => s.IsAvailable));

		player.Money = 1000;
		foreach (var s in production.ProductionSlots.ToList()) tea.OnClick();
		long afterOrders = player.Money;
		tea.OnClick();
		Assert.Equal(afterOrders, player.Money);
		Assert.Equal(1000 - afterOrders, production.ProductionSlots.Count * (long)WarehouseItemDefinition.GetItemPrice(WarehouseItemType.Booster_HerbalTea));

		int slots = production.ProductionSlots.Count;
		player.PremiumMoney = production.GetProductionSlotUnlockPrice();
		shop.UnlockProductionSlotClicked();
		Assert.Equal(slots + 1, production.ProductionSlots.Count);
		Assert.Equal(0, player.PremiumMoney);
		tea.OnClick();
		Assert.Equal(afterOrders - (long)WarehouseItemDefinition.GetItemPrice(WarehouseItemType.Booster_HerbalTea), player.Money);
		TestGame.Quit();
	}

	// The daily store sells an offer until it is sold out; a new run does not restock it, the next day does.
	[Fact]
	public void DailyStoreSellsOfferUntilSoldOutAcrossRuns()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		var player = PlayerProfile.CurrentPlayer;
		var store = WarehouseDailyStore.Instance;
		var shop = UIController.Instance.WarehouseShopController;
		shop.ShowDailyStore();
		var tile = shop.DailyStoreItemsList.GetComponentsInChildren<WarehouseUIItemWithCount>().Last();
		var offer = tile.ItemType;
		tile.OnClick();
		int left = store.GetItemCount(offer);
		long money = player.Money;
		for (int i = 0; i < left; i++) shop.DailyStoreBuyButtonClicked();
		Assert.Equal(money - left * store.GetItemPrice(offer), player.Money);
		Assert.Equal(left, Stock(offer));
		shop.DailyStoreBuyButtonClicked();
		Assert.Equal(left, Stock(offer));
		TestGame.Quit();

		TestGame.StartLocal(folder);
		store = WarehouseDailyStore.Instance;
		Assert.Equal(0, store.GetItemCount(offer));
		Pass(24 * 3600);
		Assert.NotEmpty(store.StoreItems);
		Assert.All(store.StoreItems.Values, count => Assert.True(count > 0));
		Assert.False(store.RefreshTimer.HasFinished);
		TestGame.Quit();
	}

	// The trade offer shows the items it asks for and takes them for a blueprint, once a day.
	[Fact]
	public void BlueprintTradedForItemsOncePerDay()
	{
		TestGame.StartLocal();
		var price = BlueprintStore.Instance.ItemPrice;
		Warehouse.PlayerWarehouse.AddItems(price);
		Warehouse.PlayerWarehouse.AddItems(price);
		var panel = UISingleton<BlueprintStoreUIPanel>.Instance;
		panel.ToggleVisibility(true);
		panel.Refresh();
		Assert.Equal(price.Keys, panel.RequiredItems.Where(i => i.gameObject.activeSelf).Select(i => i.ItemType));
		panel.OnPurchaseButtonClick();
		Assert.Equal(1, Stock(WarehouseItemType.Misc_Blueprint));
		Assert.All(price, p => Assert.Equal(p.Value, Stock(p.Key)));
		panel.OnPurchaseButtonClick();
		Assert.Equal(1, Stock(WarehouseItemType.Misc_Blueprint));
		Assert.All(price, p => Assert.Equal(p.Value, Stock(p.Key)));
		TestGame.Quit();
	}

	// Items beyond the storage wait in the overflow; a storage slot bought with diamonds in
	// the warehouse window takes them in.
	[Fact]
	public void OverflowStoredInNewlyBoughtStorageSlot()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		var warehouse = Warehouse.PlayerWarehouse;
		int full = warehouse.StorageSlots.Count * WarehouseItemDefinition.GetItemMaxStack(WarehouseItemType.Booster_HerbalTea);
		warehouse.AddItem(WarehouseItemType.Booster_HerbalTea, full + 5);
		Assert.Equal(full, Stock(WarehouseItemType.Booster_HerbalTea));
		Assert.True(warehouse.ShouldShowOverflowDialog());

		UIController.Instance.WarehouseButtonClicked();
		long diamonds = player.PremiumMoney;
		int price = warehouse.GetStorageSlotUnlockPrice();
		UISingleton<WarehouseUIController>.Instance.UnlockStorageSlotButtonClicked();
		Assert.Equal(diamonds - price, player.PremiumMoney);
		Assert.Equal(full + 5, Stock(WarehouseItemType.Booster_HerbalTea));
		Assert.False(warehouse.ShouldShowOverflowDialog());

		// more than a stack beyond the storage: all of it waits in the overflow
		int stack = WarehouseItemDefinition.GetItemMaxStack(WarehouseItemType.Booster_HerbalTea);
		int total = Stock(WarehouseItemType.Booster_HerbalTea) + 2 * stack + 5;
		warehouse.AddItem(WarehouseItemType.Booster_HerbalTea, 2 * stack + 5);
		Assert.Equal(total, Stock(WarehouseItemType.Booster_HerbalTea) + warehouse.OverflowSlots.Sum(slot => slot.Count));
		TestGame.Quit();
	}
}
