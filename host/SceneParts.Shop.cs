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
	}
}
