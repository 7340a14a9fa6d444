using System;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneParts
{
	static void ManagementParts()
	{
		// Quests: the list's cells; the panel's window and its background, the window's show and hide
		// events wired to the panel's (the panel itself keeps running while closed, for its icon).
		SceneData.Holds(typeof(QuestListController), "CellPrefab", typeof(QuestListItem));
		SceneData.Wires<QuestUIController>(q =>
		{
			UIElement window = ChildElement(q, "quest_panel");
			window.OnInAnimationsStart.AddListener(q.OnShow);
			window.OnOutAnimationsStart.AddListener(q.OnHide);
			ChildElement(q, "quest_black_bg");
		});

		// Advisor: each alert list's cells; the drawer's show and hide events.
		SceneData.Holds(typeof(AdvisorListControllerGeneralAlerts), "CellPrefab", typeof(PatientThoughtListItem));
		SceneData.Holds(typeof(AdvisorListControllerPatientAlerts), "CellPrefab", typeof(BlockedPatientListItem));   // a cell opens its patient when tapped
		SceneData.Holds(typeof(AdvisorListControllerInfoAlerts), "CellPrefab", typeof(HospitalAlertListItem));
		SceneData.Wires<AdvisorUIController>(a =>
		{
			a.AdvisorListDrawer.OnInAnimationsStart.AddListener(a.OnShow);
			a.AdvisorListDrawer.OnOutAnimationsStart.AddListener(a.OnHide);
		});

		// Patient library: its window, mask and selected card by name; the stats list's cells; a card
		// for each room an illness's patients visit (at most four); its two tabs (each tab's label
		// carries its button, which shows its panel and hides the other); its button in the hospital.
		SceneData.Holds(typeof(IllnessStatsListController), "CellPrefab", typeof(IllnessStatsListItem));
		SceneData.Holds(typeof(PatientLibraryPanel), "CardRequiredRooms", typeof(SimpleItemDisplayCard), 4);
		SceneData.Wires<PatientLibraryPanel>(p =>
		{
			Element(p.gameObject, "patient_library");
			ChildElement(p, "patient_library_mask");
			Element(p.SelectedCardElement.gameObject, "patient_library_selected_card");
			p.TabStatsName.GetComponent<Button>().onClick.AddListener(() => { p.IllnessStatsPanel.Show(false); p.IllnessBookPanel.Hide(false); });
			p.TabLibraryName.GetComponent<Button>().onClick.AddListener(() => { p.IllnessBookPanel.Show(false); p.IllnessStatsPanel.Hide(false); });
		});
		SceneData.Holds(typeof(HospitalEnvironmentManager), "WorldLibraryButton", typeof(WorldLibraryButton));
		SceneData.Wires<WorldLibraryButton>(b => b.GetComponent<Button>().onClick.AddListener(b.OnClick));

		// The research window's and the pharma factory's (the instant lab's) world buttons in the
		// hospital, which the windows point at; each opens its window.
		SceneData.Holds(typeof(UIController), "ResearchWorldButton", typeof(WorldResearchBUtton));
		SceneData.Holds(typeof(UIController), "CraftingWorldButton", typeof(WorldCraftingButton));
		SceneData.Wires<UIController>(ui =>
		{
			var research = ui.GetComponentInChildren<WorldResearchBUtton>(true);
			var crafting = ui.GetComponentInChildren<WorldCraftingButton>(true);
			ui.ResearchUIController.WorldResearchButton = research.gameObject;
			ui.CraftingUIController.WorldCraftingButton = crafting.gameObject;
			crafting.instant = true;
			research.GetComponent<Button>().onClick.AddListener(ui.ResearchUIController.ResearchWorldButtonClicked);
			crafting.GetComponent<Button>().onClick.AddListener(ui.CraftingUIController.OpenCraftingInstantBoostersClicked);
		});

		// Research: the window's show and hide events; the tree's window (its show event wired to the
		// tree's) and mask by name and a node for each recipe, in the recipes' order.
		SceneData.Wires<ResearchUIController>(r =>
		{
			UIElement window = r.GetComponent<UIElement>();
			window.OnInAnimationsStart.AddListener(r.OnShow);
			window.OnOutAnimationsStart.AddListener(r.OnHide);
		});
		SceneData.Wires<ResearchTreePanel>(t =>
		{
			Element(t.gameObject, "crafting_tree").OnInAnimationsStart.AddListener(t.OnShow);
			ChildElement(t, "crafting_tree_mask");
		});
		SceneData.Holds(typeof(ResearchTreePanel), "researchTreeParent", typeof(ResearchTreeListItem), Enum.GetValues(typeof(ResearchCraftType)).Length - 1);
		SceneData.Wires<ResearchTreeListItem>(n => n.ResearchType = (ResearchCraftType)(n.transform.GetSiblingIndex() + 1));

		// A booster's stats (research, its success and a crafting recipe): a row for each of the seven
		// stats the code can show.
		SceneData.Holds(typeof(ResearchBoosterInfoStats), "StatNames", typeof(TMPro.TextMeshProUGUI), 7);
		SceneData.Holds(typeof(ResearchBoosterInfoStats), "StatValues", typeof(TMPro.TextMeshProUGUI), 7);

		// Crafting: a cell for each production slot a lab can have; the window's show and hide events.
		SceneData.Holds(typeof(CraftingUIController), "productionSlotsList", typeof(CraftingProductionSlotUIItem), HossimSettings.MaxCraftingProductionSlots);
		SceneData.Wires<CraftingUIController>(c =>
		{
			c.ContentsPanel.OnInAnimationsStart.AddListener(c.OnShow);
			c.ContentsPanel.OnOutAnimationsStart.AddListener(c.OnHide);
		});

		// Warehouse: its window and mask by name, the window's hide event.
		SceneData.Wires<WarehouseUIController>(w =>
		{
			Element(w.gameObject, "warehouse_ui").OnOutAnimationsStart.AddListener(w.OnHide);
			ChildElement(w, "warehouse_ui_black_mask");
		});

		// Blueprint store: a card for each item the trade asks for.
		SceneData.Holds(typeof(BlueprintStoreUIPanel), "RequiredItems", typeof(WarehouseUIItemWithCount), BlueprintStore.PriceItemsCount);
	}
}
