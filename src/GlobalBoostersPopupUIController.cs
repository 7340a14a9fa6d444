/*
 * Popup over the hospital with the timed global booster slots: what runs in each and for how long,
 * with its effects.
 */
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;

public class GlobalBoostersPopupUIController : MonoBehaviour
{
    public GameObject SlotsList;
    public GlobalTimedBoosterPopupSlotUIItem SlotPrefab;

    /// <summary>
    /// These row items are reused across opens. They are first taken from the children already
    /// under SlotsList, inactive ones included.
    /// </summary>
    private List<GlobalTimedBoosterPopupSlotUIItem> slotItems;

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
        if (show)
        {
            // Rows are rebuilt only when the popup is shown.
            Refresh();
        }
    }

    private void Refresh()
    {
        if (slotItems == null)
        {
            slotItems = new List<GlobalTimedBoosterPopupSlotUIItem>(SlotsList.GetComponentsInChildren<GlobalTimedBoosterPopupSlotUIItem>(true));
        }

        List<GlobalTimedBoosterSlot> slots = HospitalGlobalEffects.Instance.TimedBoosterSlots.BoosterSlots;
        int i = 0;
        // When there are more slots than rows, a new row is made from SlotPrefab; for example, 3
        // slots and 2 rows adds one row.
        for (; i < slots.Count; i++)
        {
            if (i >= slotItems.Count)
            {
                slotItems.Add(Instantiate(SlotPrefab, SlotsList.transform, false));
            }
            slotItems[i].Init(slots[i]);
            slotItems[i].gameObject.SetActive(true);
        }
        // Rows past the slot count stay in the list but are hidden, so a later refresh with more
        // slots can reuse them.
        for (; i < slotItems.Count; i++)
        {
            slotItems[i].gameObject.SetActive(false);
        }
    }
}
