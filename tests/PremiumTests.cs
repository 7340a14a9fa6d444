using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PremiumTests
{
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;

	// The test's own paid store: it takes every purchase and hands it back to the game with a receipt.
	class PaidStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public readonly IStoreController Billing;   // the billing stand-in it replaces
		public readonly List<string> Purchases = new List<string>();
		public PaidStore(IStoreController billing) { Billing = billing; }
		public ProductCollection products { get { return Billing.products; } }
		public void InitiatePurchase(Product product)
		{
			Purchases.Add(product.definition.id);
			var order = new JObject { ["orderId"] = "test-" + Purchases.Count, ["productId"] = product.definition.id };
			var payload = new JObject { ["json"] = order.ToString(), ["signature"] = "test-signature" };
			var receipt = new JObject { ["Store"] = "GooglePlay", ["TransactionID"] = order["orderId"], ["Payload"] = payload.ToString() };
			typeof(Product).GetProperty("receipt").SetValue(product, receipt.ToString());
			var args = new PurchaseEventArgs();
			typeof(PurchaseEventArgs).GetProperty("purchasedProduct").SetValue(args, product);
			UnityShopHandler.Instance.ProcessPurchase(args);
		}
		public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
		public Dictionary<string, string> GetIntroductoryPriceDictionary() { return new Dictionary<string, string>(); }
	}

	// The test's own receipt check that accepts the receipt.
	class AcceptingValidation : IAPValidationMethod
	{
		public override IEnumerator ValidatePurchase(IapProduct product)
		{
			ValidationResult = IAPValidationResult.Validated;
			yield break;
		}
	}

	static PaidStore SwitchToPaidStore(bool acceptReceipts)
	{
		var billing = (IStoreController)typeof(UnityShopHandler).GetField("m_StoreController", Private).GetValue(null);
		var store = new PaidStore(billing);
		UnityShopHandler.Instance.OnInitialized(store, store);
		if (acceptReceipts)
		{
			typeof(IAPValidator).GetField("validationMethods", Private).SetValue(IAPValidator.Instance, new List<IAPValidationMethod> { new AcceptingValidation() });
		}
		return store;
	}

	static void BackToBilling(PaidStore store)
	{
		UnityShopHandler.Instance.OnInitialized(store.Billing, (IExtensionProvider)store.Billing);
	}

	// The player opens the premium shop tab (by default with the shop's diamonds button); its cards.
	static ShopCard[] OpenPremiumShop(Action open = null)
	{
		var shop = UIController.Instance.ShopUIController;
		(open ?? shop.BuyDiamondsButtonClicked)();
		return shop.premiumListController.GetComponentsInChildren<ShopCard>();
	}

	static bool PurchaseFailedShown()
	{
		var info = UIController.Instance.GeneralInfoMessage;
		return info.isVisible && info.GetComponentInChildren<TMPro.TextMeshProUGUI>().text == LocalizationManager.GetText("INFOMESSAGES_DIAMOND_PURCHASE_FAILED_TEXT");
	}

	static ShopCardDiamondPackage DiamondCard(ShopCard[] cards, DiamondPackageType type)
	{
		return cards.OfType<ShopCardDiamondPackage>().First(c => c.cardNameText.text == PremiumPackageDefinitions.GetDiamondPackage(type).Name);
	}

	// In the premium shop diamonds buy coins and coins buy a gift box; a diamond package for real
	// money goes to the store, which declines it (billing is unpaid), and nothing is granted.
	[Fact]
	public void PremiumShopTradesCurrenciesAndDeclinedPurchaseGrantsNothing()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		var cards = OpenPremiumShop();
		long money = player.Money, diamonds = player.PremiumMoney;

		DiamondCard(cards, DiamondPackageType.DiamondSmall).PurchaseButtonClicked();
		EngineHost.Step(2);
		Assert.Equal(diamonds, player.PremiumMoney);
		Assert.True(PurchaseFailedShown());

		var coins = PremiumPackageDefinitions.GetCoinPackage(CoinPackageType.CoinSmall);
		cards.OfType<ShopCardMoneyPackage>().First(c => c.cardNameText.text == coins.Name).PurchaseButtonClicked();
		money += PremiumShopManager.GetCoinValue(player.Level, coins.Price);
		Assert.Equal(diamonds - coins.Price, player.PremiumMoney);
		Assert.Equal(money, player.Money);

		int boxes = GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Basic);
		cards.OfType<ShopCardGiftBox>().First(c => c.cardNameText.text == GiftManager.GetGiftBoxName(GiftBoxType.Basic)).PurchaseButtonClicked();
		Assert.Equal(boxes + 1, GiftManager.Instance.GetGiftBoxCount(GiftBoxType.Basic));
		Assert.Equal(money - GiftManager.GetGiftBoxPrice(GiftBoxType.Basic), player.Money);
		TestGame.Quit();
	}

	// A purchase the store takes whose receipt the game's validation rejects grants nothing.
	[Fact]
	public void PaidPurchaseWithRejectedReceiptGrantsNothing()
	{
		TestGame.StartLocal();
		var store = SwitchToPaidStore(acceptReceipts: false);
		try
		{
			long diamonds = PlayerProfile.CurrentPlayer.PremiumMoney;
			DiamondCard(OpenPremiumShop(), DiamondPackageType.DiamondSmall).PurchaseButtonClicked();
			Assert.Single(store.Purchases);
			Assert.True(EngineHost.RunUntil(PurchaseFailedShown, 30f), "no purchase result");
			EngineHost.Step(2);
			Assert.Equal(diamonds, PlayerProfile.CurrentPlayer.PremiumMoney);
		}
		finally { BackToBilling(store); }
		TestGame.Quit();
	}

	// The server's premium sale shows in its dialog, whose buy button opens the shop with the
	// packages on sale marked; a paid, validated package on sale gives its diamonds with the sale's
	// bonus and the sale's bonus boxes and blueprints, and the server records the purchase.
	[Fact]
	public void PaidPackageOnSaleGivesSaleBonuses()
	{
		string serverFolder = TestGame.NewDataFolder();
		OnlineTests.WithServer(server =>
		{
			TestGame.Start(TestGame.NewDataFolder(), server, true);
			var sales = PremiumSaleManager.Instance;
			Assert.True(EngineHost.RunUntil(() => sales.IsCurrentSaleActive(), 10f), "no sale from the server");
			var sale = sales.CurrentSale;
			var type = sale.TargetPackages.First();
			int amount = sales.GetPremiumPurchaseAmount(type);
			Assert.Equal(PremiumPackageDefinitions.GetDiamondPackage(type).DiamondValue + sales.GetBonusSaleDiamonds(type), amount);
			var player = PlayerProfile.CurrentPlayer;
			long diamonds = player.PremiumMoney;
			int blueprints = Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint);
			int boxes = GiftManager.Instance.GetTotalStoredBoxes();

			var dialog = UISingleton<PremiumSaleUIDialog>.Instance;
			dialog.ToggleVisibility(true);
			Assert.Equal(sale.SaleTitle, dialog.SaleTitleText.text);
			var card = DiamondCard(OpenPremiumShop(dialog.BuyButtonClicked), type);
			Assert.True(card.SalePanel.activeSelf);
			Assert.Equal(amount.ToString(), card.DiamondAmountText.text);

			var store = SwitchToPaidStore(acceptReceipts: true);
			try
			{
				card.PurchaseButtonClicked();
				Assert.True(EngineHost.RunUntil(() => player.PremiumMoney != diamonds, 10f), "no diamonds");
			}
			finally { BackToBilling(store); }
			Assert.Equal(diamonds + amount, player.PremiumMoney);
			Assert.Equal(blueprints + sale.BonusBlueprints, Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint));
			Assert.Equal(boxes + sale.BonusBoxes.Length, GiftManager.Instance.GetTotalStoredBoxes());
			string record = System.IO.Path.Combine(serverFolder, "players", "1.json");
			Assert.True(EngineHost.RunUntil(() => System.IO.File.ReadAllText(record).Contains(PremiumPackageDefinitions.GetDiamondPackage(type).IapID), 10f), "the server has no record of the purchase");
			TestGame.Quit();
		}, serverFolder);
	}

	// A paid subscription pays its daily diamonds at once and again on a later day's start, and
	// cannot be bought again while it runs.
	[Fact]
	public void SubscriptionPaysDailyDiamondsAndCannotBeBoughtTwice()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		var store = SwitchToPaidStore(acceptReceipts: true);
		try
		{
			var player = PlayerProfile.CurrentPlayer;
			long diamonds = player.PremiumMoney;
			int daily = PremiumPackageDefinitions.GetPremiumSubPackage(SubscriptionPackageType.WeeklyDiamonds).DiamondValue;
			var dialog = UIController.Instance.ShopUIController.SubscriptionPurchaseDialog;
			dialog.Refresh(SubscriptionPackageType.WeeklyDiamonds);
			dialog.BuyButtonClicked();
			EngineHost.Step(2);
			Assert.True(PremiumSubManager.IsPremiumSubActive());
			Assert.Equal(diamonds + daily, player.PremiumMoney);
			dialog.Refresh(SubscriptionPackageType.WeeklyDiamonds);
			dialog.BuyButtonClicked();
			Assert.Single(store.Purchases);

			PremiumSubManager.CurrentSubData.LastBonusDate = TimeManager.Now.AddDays(-1);   // the last bonus was yesterday
			TestGame.Quit();
			PremiumSubManager.Clear();   // the next run is a new process
			TestGame.StartLocal(folder);
			Assert.True(PremiumSubManager.IsPremiumSubActive());
			Assert.Equal(diamonds + 2 * daily, PlayerProfile.CurrentPlayer.PremiumMoney);
		}
		finally
		{
			BackToBilling(store);
			PremiumSubManager.Clear();
		}
		TestGame.Quit();
	}

	// A reward video asked for in the shop or on a video button is watched on the next frame and
	// pays its reward; once the day's videos of a kind are used up no more are shown.
	[Fact]
	public void RewardVideosPayOnTheNextFrameUpToTheDaysLimit()
	{
		// The ads SDK starts again (as in a new process) with a full day of videos.
		if (MobusiImplementation.Instance != null) UnityEngine.Object.Destroy(MobusiImplementation.Instance.gameObject);
		typeof(MobusiImplementation).GetField("mobusiInitialized", Private).SetValue(null, false);
		TestGame.StartLocal();
		TutorialManager.Instance.SkipAllTutorials();
		EngineHost.Step(2);
		var player = PlayerProfile.CurrentPlayer;
		var card = OpenPremiumShop().OfType<ShopCardDiamondRewardVideo>().Single();
		int videos = MobusiImplementation.Instance.GetAvailableRv(RewardVideoType.DiamondReward);
		Assert.True(videos > 0);
		long diamonds = player.PremiumMoney;
		for (int i = 0; i < videos; i++)
		{
			card.PurchaseButtonClicked();
			EngineHost.Step(2);
		}
		Assert.Equal(diamonds + videos * RewardVideoDefinition.RVDiamondRewardVideo, player.PremiumMoney);
		card.PurchaseButtonClicked();
		EngineHost.Step(2);
		Assert.Equal(diamonds + videos * RewardVideoDefinition.RVDiamondRewardVideo, player.PremiumMoney);

		var button = UIController.Instance.WarehouseShopController.BlueprintRVButton;
		int blueprints = Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint);
		((UnityEngine.UI.Button)typeof(RewardVideoActionButton).GetField("Button", Private).GetValue(button)).onClick.Invoke();
		Assert.Equal(blueprints, Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint));
		EngineHost.Step(2);
		Assert.Equal(blueprints + 1, Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint));
		TestGame.Quit();
	}
}
