/*
 * Small records the premium shop list stores, one per card; each names the package or gift box
 * type shown, and the list controller picks the card prefab by the record's type.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class CoinPackageListData {
	public CoinPackageType PackageType;

	public CoinPackageListData(CoinPackageType packageType) {
		PackageType = packageType;
	}
}

public class DiamondPackageListData {
	public DiamondPackageType PackageType;

	public DiamondPackageListData(DiamondPackageType packageType) {
		PackageType = packageType;
	}
}

public class DiamondRewardVideoListData {
	public DiamondRewardVideoListData() {
		
	}
}

public class GiftBoxListData
{
	public GiftBoxType GiftBoxType;

	public GiftBoxListData(GiftBoxType giftBoxType)
	{
		GiftBoxType = giftBoxType;
	}
}
