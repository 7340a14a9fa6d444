/*
 * Shows a recipe's output item with its crafting time. It replaces the base name and image refresh
 * with versions that read straight from WarehouseItemDefinition for ItemType, and the base refresh
 * runs before the time is written.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WarehouseUIItemRecipeResult : WarehouseUIItem
{
	[SerializeField]
	TextMeshProUGUI RecipeCraftTimeText;

	public override void Refresh() {

		base.Refresh();

		RefreshCraftingTime();
	}

	private void RefreshCraftingTime()
	{
        float productionTime = WarehouseItemDefinition.GetItemProductionTime(ItemType);
        string productionTimeString = StringUtil.GetTimeString(productionTime, false);

		if (RecipeCraftTimeText != null) {
			RecipeCraftTimeText.text = productionTimeString;
		}
	}

    protected override void RefreshItemName()  {
        string itemName = WarehouseItemDefinition.GetItemName(ItemType);
        if (NameText != null) {
            NameText.text = itemName;
        }
    }

    protected override void RefreshItemImage()  {
        Sprite sprite = WarehouseItemDefinition.GetItemSprite(ItemType);
        // The image object is always activated, whatever sprite the definition returns.
        ItemImage.sprite = sprite;
        ItemImage.gameObject.SetActive(true);
    }

}
