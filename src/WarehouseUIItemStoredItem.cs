/*
 * Shows one warehouse storage slot as a selectable tile with its count. RefreshFromSlot records
 * the slot and, for a null or empty slot, initializes the tile as NONE, which also makes CanClick
 * refuse clicks. All tiles share one static SelectedItem. Assigning it turns off the previous
 * tile's glow and lights the new one, so only one glow is on at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// WarehouseUIItemStoredItem used by ItemGridDetailsWindow
/// </summary>
public class WarehouseUIItemStoredItem : WarehouseUIItem
{
    [SerializeField]
    TextMeshProUGUI StoredText;

    /// <summary>
    /// Assigned even when the slot is null or empty, so it always holds the last value passed to
    /// RefreshFromSlot.
    /// </summary>
    public WarehouseStorageSlot StorageSlot;

    #region Selection Control

    // Only one item_stored selected at one time, a click on one item will graphically deselect any previously invoked item
    [SerializeField]
    private GameObject SelectedGlow;

    // Property that will be triggered when this item has been selected
    // We use property to guarantee that any incoming selection will do 2 things:
    // 1. Turn off the glow of the item currently selected
    // 2. Update glow for this one effect
    private static WarehouseUIItemStoredItem selectedItem;
    public static WarehouseUIItemStoredItem SelectedItem {
        get { return selectedItem; }
        // Assigning the same tile again turns its glow off and straight back on; assigning null
        // only clears the current glow.
        set {
            // 1. Turn off glow for current item if any
            if (selectedItem != null) {
                selectedItem.ToggleSelected(false);
             }
             // 2. Turn on selecte glow for newly selected item
             selectedItem = value;
             if (selectedItem != null) {
                selectedItem.ToggleSelected(true);
             }
        }
    }

    #endregion
    #region Public Interface
    /// <summary>
    /// Refresh this UIItem using StorageSlot data
    /// </summary>
    /// <param name="slot"></param>
    public void RefreshFromSlot(WarehouseStorageSlot slot)  {
        StorageSlot = slot;
        // Null and empty slots take the same path: type NONE and a blank count.
        if (slot == null || slot.IsEmpty)   {
            // UIItem does not accept empty ones, substitute by a null item
            Init(WarehouseItemType.NONE) ;
            if (StoredText != null)     {
                StoredText.text = string.Empty;
            }
        }
        else    {
            Init(slot.ItemType);
            if (StoredText != null) {
                StoredText.text = slot.Count.ToString();
            }
        }
    }

    /// <summary>
    /// GraphIc for single click selection
    /// </summary>
    public override void OnClick()
    {
        // Do nothing for an empty slot
        if (!CanClick()) {
            return;
        }
        // Base click handling runs before the selection moves, so the glow changes only after it.
        base.OnClick();
        SelectedItem = this;
    }


    /// <summary>
    /// Select or deselect prefab
    /// </summary>
    /// <param name="selected">If set to <c>true</c> selected.</param>
    private void ToggleSelected(bool selected)
    {
        if (SelectedGlow != null) {
            SelectedGlow.SetActive(selected);
        }
    }

    #endregion

    // Special case: if we have an empty stored item
    protected override bool CanClick() {
        // Tiles initialized with NONE, as RefreshFromSlot does for null or empty slots, reject
        // clicks, and OnClick returns before selecting them.
        return (ItemType != WarehouseItemType.NONE);
    }
}
