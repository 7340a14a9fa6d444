/*
 * Fills the premium shop's scrolling list and builds its cards. On Start the data list is filled
 * once in display order. GetCellView then turns each record into a pooled card from the matching
 * prefab and refreshes it with that record. ScrollToPackageOnSale reloads the list positioned near
 * the first diamond package in the current sale.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class PremiumShopListController : EnhancedListController {

	public EnhancedScrollerCellView CoinPackageListPrefab;
	public EnhancedScrollerCellView DiamondPackageListPrefab;
	public EnhancedScrollerCellView GiftBoxListPrefab;
	public EnhancedScrollerCellView DiamondRVListPrefab;
	public EnhancedScrollerCellView PremiumSubListPrefab;
		
	protected override void Start () {
		base.Start();
		InitData();
	}

	/// <summary>
	/// Card order follows the order of the adds: the reward-video card, every coin package, the
	/// weekly diamond subscription only when subscriptions are enabled, every diamond package, then
	/// the purchasable gift boxes.
	/// </summary>
	void InitData() {
		//Add video widget to show ads as a reward
        Data.Add(new DiamondRewardVideoListData());

		//Add money package items
        var packageTypes = EnumUtil.GetValues<CoinPackageType>();
        foreach (var type in packageTypes) {

			var dataItem = new CoinPackageListData(type);
			Data.Add(dataItem);
		}

        if (PremiumShopManager.ArePremiumSubsEnabled())
        {
            Data.Add(new PremiumSubListData(SubscriptionPackageType.WeeklyDiamonds));
        }

        //Add diamond package items
        var diamondPackageTypes = EnumUtil.GetValues<DiamondPackageType>();
        foreach (var type in diamondPackageTypes) {

			var dataItem = new DiamondPackageListData(type);
			Data.Add(dataItem);
		}

        //Add gift box items
		var purchasableBoxes = GiftManager.PurchasableGifts;
        foreach (var type in purchasableBoxes)
        {
			var dataItem = new GiftBoxListData(type);
			Data.Add(dataItem);
		}
    }

	public void ReloadData(float scrollFactor = 0f) {
        ScrollView.ReloadData(scrollFactor);
    }

	//Scroll the list so that the first package type that's part of the sale shows up in view
	public void ScrollToPackageOnSale() {

		float index = 1.0f;
		for (int i=0;i<Data.Count;i++) {
			DiamondPackageListData item = Data[i] as DiamondPackageListData;
			if (item != null && PremiumSaleManager.Instance.IsPackageAffectedByCurrentSale(item.PackageType)) {
				// The scroll factor is the item's fraction of the list, pulled back by 0.1: item 5
				// of 20 gives 5/20 - 0.1 = 0.15. With no diamond package on sale the factor stays
				// 1.0.
				index = (float)i / (float)Data.Count;

				index -= 0.1f;

				break;
			}
		}

		ScrollView.ReloadData(index);
	}

	public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {

		//Data cell prefabs
		object dataItem = Data[dataIndex];
		EnhancedScrollerCellView cellPrefab = null;
		// Each record type has its own prefab and card class; the cell is cast to that class and
		// refreshed with the record. A record of any other type returns null.
		if (dataItem is CoinPackageListData) {
			cellPrefab = ScrollView.GetCellView(CoinPackageListPrefab);
			ShopCardMoneyPackage item = cellPrefab as ShopCardMoneyPackage;
			item.Refresh(dataItem as CoinPackageListData);
		}
		else if (dataItem is DiamondPackageListData) {
			cellPrefab = ScrollView.GetCellView(DiamondPackageListPrefab);
			ShopCardDiamondPackage item = cellPrefab as ShopCardDiamondPackage;
			item.Refresh(dataItem as DiamondPackageListData);
		}
		else if (dataItem is GiftBoxListData) {
			cellPrefab = ScrollView.GetCellView(GiftBoxListPrefab);
			ShopCardGiftBox item = cellPrefab as ShopCardGiftBox;
			item.Refresh(dataItem as GiftBoxListData);
		}
		else if (dataItem is DiamondRewardVideoListData) {
			cellPrefab = ScrollView.GetCellView(DiamondRVListPrefab);
			ShopCardDiamondRewardVideo item = cellPrefab as ShopCardDiamondRewardVideo;
			item.Refresh();
		}
		else if (dataItem is PremiumSubListData) {
			cellPrefab = ScrollView.GetCellView(PremiumSubListPrefab);
			ShopCardPremiumSub item = cellPrefab as ShopCardPremiumSub;
			item.Refresh(dataItem as PremiumSubListData);
		}
		
		if (cellPrefab != null) {
			cellPrefab.gameObject.SetActive(true);
		}

		return cellPrefab;
	}

	/// <summary>
	/// Cards are filled in GetCellView, so this override does nothing.
	/// </summary>
	public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex) {
	}
}
