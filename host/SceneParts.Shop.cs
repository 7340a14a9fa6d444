using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneParts
{
	static void ShopParts()
	{
		// Each shop list's cell prefab is the card its code casts to.
		SceneData.Holds(typeof(RoomListController), "CellPrefab", typeof(ShopCardRoom));
		SceneData.Holds(typeof(PropListController), "CellPrefab", typeof(ShopCardProp));
		SceneData.Holds(typeof(PremiumShopListController), "CoinPackageListPrefab", typeof(ShopCardMoneyPackage));
		SceneData.Holds(typeof(PremiumShopListController), "DiamondPackageListPrefab", typeof(ShopCardDiamondPackage));
		SceneData.Holds(typeof(PremiumShopListController), "GiftBoxListPrefab", typeof(ShopCardGiftBox));
		SceneData.Holds(typeof(PremiumShopListController), "DiamondRVListPrefab", typeof(ShopCardDiamondRewardVideo));
		SceneData.Holds(typeof(PremiumShopListController), "PremiumSubListPrefab", typeof(ShopCardPremiumSub));
		SceneData.Holds(typeof(PaintShopListController), "CellPrefab", typeof(PaintShopCard));
		// A paint card's limited offer text sits in its own panel, which the card shows while the offer runs.
		SceneData.Wires<PaintShopCard>(card =>
		{
			var panel = new GameObject("LimitedOfferPanel");
			panel.transform.SetParent(card.transform, false);
			card.transform.Find("limitedOfferText").SetParent(panel.transform, false);
		});

		// The gift box panel holds a reward card for each item of the biggest box (a super box's four).
		SceneData.Holds(typeof(GiftBoxUIController), "RewardItems", typeof(GiftRewardDisplayItem), 4);
		// Its three box rows, each set to its box (the red ticket is the basic box, GiftManager's definitions).
		SceneData.Wires<GiftBoxUIController>(ui =>
		{
			ui.RedTicketsItem.Ticket = GiftBoxType.Basic;
			ui.GreenTicketsItem.Ticket = GiftBoxType.Super;
			ui.WhiteTicketsItem.Ticket = GiftBoxType.Epic;
		});

		// The level-up popup and the level dialog: a card for each room and prop a level unlocks (five at most).
		SceneData.Holds(typeof(LevelUpUIController), "UnlocksPanel", typeof(SimpleItemDisplayCard), 5);
		SceneData.Holds(typeof(PlayerLevelDialog), "NextLevelUnlocksPanel", typeof(SimpleItemDisplayCard), 5);
		// The reputation dialog and level-up popup: a card for each patient need a reputation level expects.
		int needs = System.Enum.GetValues(typeof(PatientNeedType)).Length;
		SceneData.Holds(typeof(ReputationLevelDialog), "RepExpectationsParent", typeof(PatientNeedCard), needs);
		SceneData.Holds(typeof(ReputationLevelUpUIController), "ExpectationsParent", typeof(PatientNeedCard), needs);

		// The windows under the names the code shows and hides them by; the dialogs' hide events.
		SceneData.Wires<ShopUIController>(s =>
		{
			foreach (string name in new[] { "shop_bg", "shop_mask", "shop_side_buttons", "shop_tabs_room", "shop_tabs_prop",
				"shop_cards_prop_submenu", "shop_cards_premium", "shop_cards_prop", "shop_cards_room" })
				ChildElement(s, name);
		});
		SceneData.Wires<PaintShopUIPanel>(p =>
		{
			foreach (string name in new[] { "paint_shop_bg", "paint_shop_cards", "paint_shop_title", "paint_shop_locked_panel" })
				ChildElement(p, name);
		});
		SceneData.Wires<PlayerLevelDialog>(d =>
		{
			ChildElement(d, "player_level_details_dialog").OnOutAnimationsStart.AddListener(d.OnHide);
			ChildElement(d, "player_level_details_dialog_mask");
		});
		SceneData.Wires<ReputationLevelDialog>(d =>
		{
			ChildElement(d, "player_rep_level_details_dialog").OnOutAnimationsStart.AddListener(d.OnHide);
			ChildElement(d, "player_rep_level_black_mask");
		});
		SceneData.Wires<PurchaseBlockPanel>(p =>
		{
			ChildElement(p, "expand_hospital_dialog").OnOutAnimationsStart.AddListener(p.OnHide);
			ChildElement(p, "expand_hospital_black_mask");
		});

		// The hospital's world buttons: one on each block region (its region by its place), and the
		// paint shop's, whose button opens the paint shop. A region's button stands on its construction
		// model, which the scene holds hidden until the loaded hospital shows the models of the regions
		// not bought: the button starts, and writes its label, once the regions are known.
		int regions = GridDefinition.GetCurrentGridDefinition().Regions.Count;
		SceneData.Holds(typeof(HospitalEnvironmentManager), "RegionConstructionModels", null, regions);
		SceneData.Holds(typeof(HospitalEnvironmentManager), "BlockInfoButtons", typeof(BlockInfoButton), regions);
		SceneData.Wires<BlockInfoButton>(b => b.RegionId = b.transform.GetSiblingIndex());
		SceneData.Wires<HospitalEnvironmentManager>(m =>
		{
			foreach (BlockInfoButton b in m.GetComponentsInChildren<BlockInfoButton>(true))
			{
				Transform model = m.transform.Find("RegionConstructionModels " + b.RegionId);
				model.gameObject.SetActive(false);
				b.transform.SetParent(model);
			}
		});
		SceneData.Holds(typeof(HospitalEnvironmentManager), "WorldPaintShopButton", typeof(WorldPaintShopButton));
		SceneData.Wires<WorldPaintShopButton>(b => b.GetComponent<Button>().onClick.AddListener(() => UIController.Instance.PaintShopUIPanel.OpenPaintShop()));
	}
}
