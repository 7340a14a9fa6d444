using UnityEngine;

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

		// The gift box panel holds a reward card for each item of the biggest box (a super box's four).
		SceneData.Holds(typeof(GiftBoxUIController), "RewardItems", typeof(GiftRewardDisplayItem), 4);
		// Its three box rows, each set to its box (the red ticket is the basic box, GiftManager's definitions).
		SceneData.Wires<GiftBoxUIController>(ui =>
		{
			ui.RedTicketsItem.Ticket = GiftBoxType.Basic;
			ui.GreenTicketsItem.Ticket = GiftBoxType.Super;
			ui.WhiteTicketsItem.Ticket = GiftBoxType.Epic;
		});
	}
}
