/*
 * Shows one staff member's details and equipment slots, or hides the whole content when there is
 * no staff member. Refresh fills the labels and bars, then hands each equipment slot in use its
 * slot data and the two actions stored by AddEquipAction and AddEquipmentSlotClickAction. Actions
 * set after a Refresh reach the slot items only on the next Refresh. The slot items are collected
 * once from under EquipmentSlotsParent and reused on every later refresh.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Details of the selected staff member: portrait, name, status, attributes, happiness and energy,
/// and the equipment slots. Slot taps and equipment changes are passed to the actions the owning
/// panel added.
/// </summary>
public class StaffListSelectionPanel : MonoBehaviour
{
    public GameObject Content;
    public Image Portrait;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI StatusText;
    public TextMeshProUGUI SkillText;
    public TextMeshProUGUI CharismaText;
    public TextMeshProUGUI StaminaText;
    public LoaderBar HappinessBar;
    public LoaderBar EnergyBar;
    public TextMeshProUGUI RestButtonText;
    public GameObject EquipmentSlotsParent;

    private List<EquipmentSlotUIItem> equipmentSlots;
    private Action<EquipmentSlotUIItem> onEquipAction;
    private Action<EquipmentSlotUIItem> onSlotClickAction;

    public void AddEquipAction(Action<EquipmentSlotUIItem> action)
    {
        onEquipAction = action;
    }

    public void AddEquipmentSlotClickAction(Action<EquipmentSlotUIItem> action)
    {
        onSlotClickAction = action;
    }

    public void Refresh(Staff staff)
    {
        if (Content != null)
        {
            Content.SetActive(staff != null);
        }

        if (staff == null)
        {
            return;
        }

        if (Portrait != null)
        {
            Portrait.sprite = staff.GetPortrait();
        }

        SetText(NameText, staff.GetName());
        SetText(StatusText, staff.GetLongDescription());
        SetText(SkillText, staff.GetTotalSkill().ToString());
        SetText(CharismaText, staff.GetTotalCharisma().ToString());
        SetText(StaminaText, staff.GetTotalStamina().ToString());
        // A resting staff member gets the back-to-work label; any other gets the rest label.
        SetText(RestButtonText, LocalizationManager.GetText(staff.IsResting ? "UI_STAFF_BACKTOWORK_BUTTON" : "UI_STAFF_REST_BUTTON"));

        // The guard skips a zero maximum, which would divide by zero; the bar then keeps its old
        // fill. For example, happiness 30 of 60 fills it to 0.5.
        if (HappinessBar != null && staff.MaxHappiness > 0f)
        {
            HappinessBar.ChangeBarFill(staff.Happiness / staff.MaxHappiness);
        }

        // A total stamina of 0 leaves the energy bar as it was instead of dividing by zero.
        if (EnergyBar != null && staff.GetTotalStamina() > 0)
        {
            EnergyBar.ChangeBarFill(staff.CurrentEnergy / staff.GetTotalStamina());
        }

        RefreshEquipmentSlots(staff);
    }

    private void RefreshEquipmentSlots(Staff staff)
    {
        if (EquipmentSlotsParent == null)
        {
            return;
        }

        if (equipmentSlots == null)
        {
            // Passing true to GetComponentsInChildren also finds slot items that are inactive in
            // the scene, so hidden slots are still in the pool.
            equipmentSlots = new List<EquipmentSlotUIItem>();
            equipmentSlots.AddRange(EquipmentSlotsParent.GetComponentsInChildren<EquipmentSlotUIItem>(true));
        }

        // A staff member with no slot list counts as having zero slots, so every slot item is
        // hidden. With 3 slot items and 2 staff slots, items 0 and 1 are shown and item 2 is
        // hidden.
        int slotCount = staff.EquipmentSlots != null ? staff.EquipmentSlots.Count : 0;
        for (int i = 0; i < equipmentSlots.Count; i++)
        {
            EquipmentSlotUIItem slotItem = equipmentSlots[i];
            bool used = i < slotCount;
            slotItem.gameObject.SetActive(used);
            if (!used)
            {
                continue;
            }

            // Init runs before the actions are added and before Refresh, so Refresh draws the new
            // slot's data.
            slotItem.Init(staff.EquipmentSlots[i]);
            slotItem.AddOnClickAction(onSlotClickAction);
            slotItem.AddOnEquipItemAction(onEquipAction);
            slotItem.Refresh();
        }
    }

    /// <summary>
    /// A label left unset in the inspector is skipped, so any of the text fields may be omitted.
    /// </summary>
    private static void SetText(TextMeshProUGUI label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
}
