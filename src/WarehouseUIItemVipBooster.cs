/*
 * Replaces the count with a localized sentence built from the stocked amount alone, ignoring
 * required and prependX.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WarehouseUIItemVipBooster : WarehouseUIItemWithCount
{
	public override void RefreshItemCount(int stocked, int required = -1, bool prependX = true) {
		// override to remove '#' and '/' - just text within maxed warehouse		
		if (ItemCountText != null) {
			var itemText = LocalizationManager.GetText("ITEMS_YOUOWN_TEXT");
			var itemStr = string.Format(itemText, stocked);
			ItemCountText.text = itemStr;
		}
	}
}
