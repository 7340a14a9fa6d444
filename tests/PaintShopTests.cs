using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The paint shop panel, its cards' buy, apply and preview buttons, and the floor they paint.
public class PaintShopTests
{
	static PlayerProfile Player { get { return PlayerProfile.CurrentPlayer; } }

	static PaintShopUIPanel Panel { get { return UIController.Instance.PaintShopUIPanel; } }

	static Component List
	{
		get { return (Component)typeof(PaintShopUIPanel).GetField("paintShopListController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Panel); }
	}

	/// <summary>The player taps the paint shop's button in the hospital.</summary>
	static void TapWorldButton()
	{
		Object.FindObjectOfType<WorldPaintShopButton>().GetComponent<Button>().onClick.Invoke();
	}

	static void OpenTab(PaintShopMode tab = PaintShopMode.Floors)
	{
		TapWorldButton();
		Panel.ChangePaintShopMode((int)tab);
		EngineHost.Step();
	}

	static PaintShopCard Tap(FloorPaintType paint, string button)
	{
		return Tap(PaintDefinition.GetFloorDefinition(paint).GetName(), button);
	}

	/// <summary>Taps the named button (buyButton, applyButton, previewButton) of the paint's card.</summary>
	static PaintShopCard Tap(string name, string button)
	{
		PaintShopCard card = List.GetComponentsInChildren<PaintShopCard>(true).Single(c =>
			((PaintShopCardData)typeof(PaintShopCard).GetField("cardData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c)).GetName() == name);
		card.GetComponentsInChildren<Button>(true).Single(b => b.name == button).onClick.Invoke();
		return card;
	}

	static string FloorMaterial
	{
		get { return HospitalEnvironmentManager.Instance.Floor.GetComponent<MeshRenderer>().material.name; }
	}

	static string MaterialOf(FloorPaintType paint)
	{
		return PaintDefinition.GetFloorDefinition(paint).MaterialName;
	}

	// A floor paint bought with diamonds is applied, kept over a restart, and an owned paint is
	// applied again; the cards stay in the shop.
	[Fact]
	public void FloorPaintIsBoughtAppliedAndKept()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		Player.ReceiveExp(HossimSettings.PlayerLevels[3] - Player.Experience);
		Player.PremiumMoney = 100;
		int price = PaintDefinition.GetFloorDefinition(FloorPaintType.Green).GetPrice();

		OpenTab();
		Assert.True(Tap(FloorPaintType.Green, "buyButton").gameObject.activeSelf);
		Assert.True(PaintShop.Instance.IsFloorPaintOwned(FloorPaintType.Green));
		Assert.Equal(FloorPaintType.Green, PaintShop.Instance.CurrentFloorPaint);
		Assert.Equal(100 - price, Player.PremiumMoney);
		Assert.Equal(MaterialOf(FloorPaintType.Green), FloorMaterial);
		Panel.ToggleVisibility(false);
		TestGame.Quit();

		TestGame.StartLocal(folder);
		Assert.True(PaintShop.Instance.IsFloorPaintOwned(FloorPaintType.Green));
		Assert.Equal(FloorPaintType.Green, PaintShop.Instance.CurrentFloorPaint);
		Assert.Equal(MaterialOf(FloorPaintType.Green), FloorMaterial);
		OpenTab();
		Assert.True(Tap(FloorPaintType.Basic, "applyButton").gameObject.activeSelf);
		Assert.Equal(FloorPaintType.Basic, PaintShop.Instance.CurrentFloorPaint);
		Assert.Equal(MaterialOf(FloorPaintType.Basic), FloorMaterial);
		TestGame.Quit();
	}

	// Below its level the paint shop shows its locked panel and no paints.
	[Fact]
	public void PaintShopIsLockedBelowItsLevel()
	{
		TestGame.StartLocal();
		Assert.False(PaintShop.Instance.IsPaintShopUnlocked());
		TapWorldButton();
		Assert.True(Object.FindObjectsOfType<DoozyUI.UIElement>().Single(e => e.elementName == "paint_shop_locked_panel").isVisible);
		Assert.Empty(List.GetComponentsInChildren<PaintShopCard>(true));
		TestGame.Quit();
	}

	// A paint the player can't pay for is not bought, and a previewed paint goes when the shop closes.
	[Fact]
	public void UnpaidPaintIsNotBoughtAndPreviewIsNotKept()
	{
		TestGame.StartLocal();
		Player.ReceiveExp(HossimSettings.PlayerLevels[3] - Player.Experience);
		Player.PremiumMoney = 0;
		OpenTab();

		Tap(FloorPaintType.Green, "previewButton");
		Assert.Equal(MaterialOf(FloorPaintType.Green), FloorMaterial);
		Tap(FloorPaintType.Green, "buyButton");
		Assert.False(PaintShop.Instance.IsFloorPaintOwned(FloorPaintType.Green));
		Assert.Equal(0, Player.PremiumMoney);

		Panel.ToggleVisibility(false);
		Assert.Equal(FloorPaintType.Basic, PaintShop.Instance.CurrentFloorPaint);
		Assert.Equal(MaterialOf(FloorPaintType.Basic), FloorMaterial);
		TestGame.Quit();
	}

	// A wall paint priced in coins and blueprints takes both, and paints the outer walls.
	[Fact]
	public void WallPaintTakesCoinsAndBlueprints()
	{
		TestGame.StartLocal();
		Player.ReceiveExp(HossimSettings.PlayerLevels[3] - Player.Experience);
		OuterPaintDefinition pink = PaintDefinition.GetOuterWallDefinition(OuterWallPaintType.Pink);
		Player.Money = pink.GetPrice() + 100;
		Warehouse.PlayerWarehouse.AddItem(WarehouseItemType.Misc_Blueprint, pink.GetBlueprintsPrice() + 1);

		OpenTab(PaintShopMode.OuterWalls);
		Tap(pink.GetName(), "buyButton");
		Assert.Equal(OuterWallPaintType.Pink, PaintShop.Instance.CurrentOuterWallPaint);
		Assert.Equal(100, Player.Money);
		Assert.Equal(1, Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint));
		Assert.Equal(pink.MaterialName, HospitalEnvironmentManager.Instance.OuterWall.GetComponent<MeshRenderer>().material.name);
		TestGame.Quit();
	}
}
