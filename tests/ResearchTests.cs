using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResearchTests
{
	static ResearchCraftManager Manager { get { return ResearchCraftManager.Instance; } }

	// The player opens the research window from its world button and taps the node of the research tree; its info panel.
	static ResearchItemInfoPanel OpenResearch(ResearchCraftType node)
	{
		var tree = UIController.Instance.ResearchUIController.ResearchTreePanel;
		Object.FindObjectOfType<WorldResearchBUtton>().GetComponent<Button>().onClick.Invoke();
		EngineHost.Step();
		tree.GetComponentsInChildren<ResearchTreeListItem>().Single(n => n.ResearchType == node).OnClick();
		return tree.GetComponentsInChildren<ResearchItemInfoPanel>().Single();
	}

	// The player taps the pharma factory's world button.
	static void OpenPharmaFactory()
	{
		Object.FindObjectOfType<WorldCraftingButton>().GetComponent<Button>().onClick.Invoke();
	}

	static int Stock(WarehouseItemType item)
	{
		return Warehouse.PlayerWarehouse.GetItemStocks(item);
	}

	// Researching a recipe from its node in the research tree (shown researchable at the
	// tree's first opening) costs coins, takes its time and gives the first cure, shown in the open
	// window; the discovered recipe is then crafted in the pharma factory from its ingredients and
	// claimed from its production slot.
	[Fact]
	public void ResearchedRecipeIsCraftedFromItsIngredients()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		player.Level = 12; // research unlocks at level 12
		long money = player.Money;
		var info = OpenResearch(ResearchCraftType.Research_BoosterTea);
		var node = Object.FindObjectsOfType<ResearchTreeListItem>().Single(n => n.ResearchType == ResearchCraftType.Research_BoosterTea);
		Assert.True(node.ResearchablePanel.activeSelf);
		Assert.False(node.LockedPanel.activeSelf || node.InResearchPanel.activeSelf);
		Assert.NotEqual("", info.BoosterStats.StatNames[0].text);   // what the cure does
		info.ResearchButtonClicked();
		Assert.Equal(money - CraftingDefinition.GetResearchUnlockPrice(ResearchCraftType.Research_BoosterTea, 0), player.Money);
		Assert.Equal(ResearchCraftType.Research_BoosterTea, Manager.ItemBeingResearched);
		Assert.True(node.InResearchPanel.activeSelf && !node.ResearchablePanel.activeSelf);   // one state

		WarehouseTests.Pass(CraftingDefinition.GetRecipeUpgradeTime(ResearchCraftType.Research_BoosterTea, 0));
		Assert.True(Manager.IsRecipeDiscovered(ResearchCraftType.Research_BoosterTea));
		Assert.False(Manager.IsResearchUnderway());
		Assert.Equal(1, Stock(WarehouseItemType.Craft_BoosterTea));
		Assert.Equal(WarehouseItemDefinition.GetItemName(WarehouseItemType.Craft_BoosterTea), UIController.Instance.ResearchUIController.ResearchSuccessPanel.NameText.text);   // shown in the open window

		var recipe = ResearchCraftManager.GetCraftingRecipe(ResearchCraftType.Research_BoosterTea);
		Warehouse.PlayerWarehouse.AddItems(recipe.Ingredients.FrequencyDict());
		OpenPharmaFactory();
		var crafting = UIController.Instance.CraftingUIController;
		crafting.RecipesListParent.GetComponentsInChildren<CraftingRecipeSmallUIItem>().First().OnClick();
		crafting.CraftButtonClicked();
		Assert.All(recipe.Ingredients, i => Assert.Equal(0, Stock(i)));
		var slot = Manager.InstantProduction.ProductionSlots[0];
		Assert.Equal(WarehouseItemType.Craft_BoosterTea, slot.ItemType);

		WarehouseTests.Pass(WarehouseItemDefinition.GetItemProductionTime(WarehouseItemType.Craft_BoosterTea));
		crafting.GetComponentsInChildren<CraftingProductionSlotUIItem>().First().OnClaimButtonClick();
		Assert.Equal(2, Stock(WarehouseItemType.Craft_BoosterTea));
		TestGame.Quit();
	}

	// A research underway goes on over a restart and finishes after its time.
	[Fact]
	public void ResearchUnderwayFinishesAfterRestart()
	{
		string folder = TestGame.NewDataFolder();
		TestGame.StartLocal(folder);
		PlayerProfile.CurrentPlayer.Level = 12;
		OpenResearch(ResearchCraftType.Research_BoosterTea).ResearchButtonClicked();
		TestGame.Quit();

		TestGame.StartLocal(folder);
		Assert.Equal(ResearchCraftType.Research_BoosterTea, Manager.ItemBeingResearched);
		Assert.False(Manager.IsRecipeDiscovered(ResearchCraftType.Research_BoosterTea));
		WarehouseTests.Pass(CraftingDefinition.GetRecipeUpgradeTime(ResearchCraftType.Research_BoosterTea, 0));
		Assert.True(Manager.IsRecipeDiscovered(ResearchCraftType.Research_BoosterTea));
		TestGame.Quit();
	}

	// Research short of coins waits for the player to pay the shortfall in diamonds and can
	// be finished at once for diamonds; the lab runs one research at a time.
	[Fact]
	public void ShortCoinsPaidWithDiamondsAndOneResearchAtATime()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		player.Level = 12;
		player.Money = 0;
		var info = OpenResearch(ResearchCraftType.Research_BoosterTea);
		info.ResearchButtonClicked();
		Assert.False(Manager.IsResearchUnderway());
		long diamonds = player.PremiumMoney;
		GenericAdvisorDialog.Instance.OnConfirmClick();
		Assert.True(player.PremiumMoney < diamonds);
		Assert.Equal(ResearchCraftType.Research_BoosterTea, Manager.ItemBeingResearched);
		diamonds = player.PremiumMoney;
		info.InstantFinishButtonClicked();
		Assert.True(player.PremiumMoney < diamonds);
		Assert.True(Manager.IsRecipeDiscovered(ResearchCraftType.Research_BoosterTea));

		player.Money = 10000;
		Warehouse.PlayerWarehouse.AddItems(CraftingDefinition.GetResearchUnlockIngredients(ResearchCraftType.Research_VitaminComplex, 0));
		OpenResearch(ResearchCraftType.Research_VitaminComplex).ResearchButtonClicked();
		Assert.Equal(ResearchCraftType.Research_VitaminComplex, Manager.ItemBeingResearched);
		long money = player.Money;
		OpenResearch(ResearchCraftType.Research_BoosterTea).ResearchButtonClicked(); // its next level waits
		Assert.Equal(money, player.Money);
		Assert.Equal(ResearchCraftType.Research_VitaminComplex, Manager.ItemBeingResearched);
		TestGame.Quit();
	}

	// Crafting without the ingredients takes nothing until the player pays the missing ones in diamonds.
	[Fact]
	public void CraftingWithMissingIngredientsPaidWithDiamonds()
	{
		TestGame.StartLocal();
		var player = PlayerProfile.CurrentPlayer;
		player.Level = 12;
		Manager.AddResearchedItem(ResearchCraftType.Research_BoosterTea); // researched earlier
		Warehouse.PlayerWarehouse.AddItem(WarehouseItemType.Booster_HerbalTea, 2);
		OpenPharmaFactory();
		var crafting = UIController.Instance.CraftingUIController;
		crafting.RecipesListParent.GetComponentsInChildren<CraftingRecipeSmallUIItem>().First().OnClick();
		crafting.CraftButtonClicked();
		var slot = Manager.InstantProduction.ProductionSlots[0];
		Assert.True(slot.IsAvailable);
		Assert.Equal(2, Stock(WarehouseItemType.Booster_HerbalTea));

		long diamonds = player.PremiumMoney;
		GenericAdvisorDialog.Instance.OnConfirmClick();
		Assert.True(player.PremiumMoney < diamonds);
		Assert.Equal(0, Stock(WarehouseItemType.Booster_HerbalTea));
		Assert.Equal(WarehouseItemType.Craft_BoosterTea, slot.ItemType);
		TestGame.Quit();
	}
}
