/*
 * Shows a set of warehouse items with amounts (e.g. the items a patient dialog asks for): one
 * counted tile per item, the player's stock against the amount. Tiles under the panel are reused;
 * more are made from ItemPrefab when needed, and unused ones are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarehouseItemsDictPanel : MonoBehaviour
{
    public WarehouseUIItemWithCount ItemPrefab;

    private List<WarehouseUIItemWithCount> items;

    public void Refresh(Dictionary<WarehouseItemType, int> requiredItems)
    {
        if (items == null)
        {
            items = new List<WarehouseUIItemWithCount>(GetComponentsInChildren<WarehouseUIItemWithCount>(true));
        }

        int index = 0;
        if (requiredItems != null)
        {
            foreach (KeyValuePair<WarehouseItemType, int> item in requiredItems)
            {
                if (index >= items.Count)
                {
                    items.Add(Instantiate(ItemPrefab, transform, false));
                }
                WarehouseUIItemWithCount uiItem = items[index];
                uiItem.Init(item.Key);
                uiItem.RefreshItemCount(Warehouse.PlayerWarehouse.GetItemStocks(item.Key), item.Value);
                uiItem.gameObject.SetActive(true);
                index++;
            }
        }

        for (; index < items.Count; index++)
        {
            items[index].gameObject.SetActive(false);
        }
    }
}
