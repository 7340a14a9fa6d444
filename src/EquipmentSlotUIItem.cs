using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

//wrapper class around a game obj that has a item image, name/slot type, and a selection ring
//player can select the slot to highlight it and then equip items into it
public class EquipmentSlotUIItem : MonoBehaviour
{
	public Image EquipmentIcon;
	public TextMeshProUGUI EquipmentName;
	public Image SelectionRing;
	
	//the equipment slot this ui item is wrapping
	public IEquipmentSlot Slot;
	protected Action<EquipmentSlotUIItem> onClickAction;
	protected Action<EquipmentSlotUIItem> onEquipItemAction;
	
	private static EquipmentSlotUIItem selectedSlot;
	public static EquipmentSlotUIItem SelectedSlot
	{
		get
		{
			return selectedSlot;
		}
		set
		{
			if(selectedSlot != null)
			{
				selectedSlot.ToggleSelectionGraphics(false);
			}
			
			selectedSlot = value;
			if(selectedSlot != null)
			{
				selectedSlot.ToggleSelectionGraphics(true);
			}
		}
	}
	
	private void Awake()
	{
		if(SelectionRing == null)
		{
			Transform selectionRing = base.transform.FindDeepChild("selection_ring");
			if(selectionRing != null)
			{
				SelectionRing = selectionRing.GetComponent<Image>();
			}
		}
		if(SelectionRing != null)
			SelectionRing.gameObject.SetActive(false);
	}
	
	public virtual void Init(IEquipmentSlot slot)
	{
		Slot = slot;
	}
	
	public virtual void Refresh()
	{
		if(Slot == null)
			return;
		
		UpdateEquipmentIcon();
		UpdateEquipmentName();
	}
	
	//image for equipment in slot or hidden if no item in slot
	protected virtual void UpdateEquipmentIcon()
	{
		if(EquipmentIcon != null)
		{
			if(Slot.HasEquipment())
			{
				WarehouseItemType itemType = Slot.GetCurrentEquipment();
				EquipmentIcon.sprite = WarehouseItemDefinition.GetItemSprite(itemType);
				EquipmentIcon.gameObject.SetActive(true);
			} else
			{
				EquipmentIcon.gameObject.SetActive(false);
			}
		}
	}
	
	private void UpdateEquipmentName()
	{
		if(EquipmentName != null)
		{
			if(Slot.HasEquipment())
			{
				WarehouseItemType itemType = Slot.GetCurrentEquipment();
				EquipmentName.text = WarehouseItemDefinition.GetItemName(itemType);
			} else
			{
				UpdateEmptySlotName();
			}
		}
	}
	
	//slot type text for slots with no item in them
	private void UpdateEmptySlotName()
	{
		if(Slot == null || Slot.HasEquipment() || EquipmentName == null)
			return;

		string slotName;
		switch(Slot.GetSlotType())
		{
		case EquipmentSlotType.Doctor:
		case EquipmentSlotType.Nurse:
		case EquipmentSlotType.Handyman:
			slotName = LocalizationManager.GetText("EQUIPMENT_DESCRIPTION_TEXT");
			break;
		case EquipmentSlotType.Room:
			slotName = LocalizationManager.GetText("EQUIPMENT_ROOMEQUIPMENT_TEXT");
			break;
		default:
		case EquipmentSlotType.Patient:
			slotName = LocalizationManager.GetText("EQUIPMENT_ROOMBOOSTER_TEXT");
			break;
		}

		EquipmentName.text = slotName;
	}
	
	private void ToggleSelectionGraphics(bool selected)
	{
		if(SelectionRing != null)
		{
			SelectionRing.gameObject.SetActive(selected);
		}
	}
	
	//slot is clicked - the first click selects the slot,
	//a click on the already selected slot removes the item in it
	public virtual void OnButtonClick()
	{
		if(this != SelectedSlot)
			SelectedSlot = this;
		else
		{
			UnequipItem();
		}
		
		if(onClickAction != null)
		{
			onClickAction(this);
		}
	}
	
	public void AddOnClickAction(Action<EquipmentSlotUIItem> action)
	{
		onClickAction = action;
	}
	
	public void AddOnEquipItemAction(Action<EquipmentSlotUIItem> action)
	{
		onEquipItemAction = action;
	}

	public virtual void EquipItem(WarehouseItemType itemType)
	{
		if(Slot == null)
			return;
		
		bool equipped = Slot.EquipItem(itemType);
		if(!equipped)
		{
			if(!Slot.CanEquip(itemType))
			{
				UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("EQUIPMENT_WRONGTYPE_TEXT"));
			} else
			{
				UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("EQUIPMENT_CANNOTUNEQUIP_TEXT"));
			}
			return;
		}
		QuestManager.ItemEquipped(Slot.GetSlotType());
		
		if(onEquipItemAction != null)
		{
			onEquipItemAction(this);
		}
		
		Refresh();
	}

	public virtual void UnequipItem()
	{
		if(Slot == null)
			return;
		
		bool unequipped = Slot.UnequipItem();
		if(!unequipped)
		{
			UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("EQUIPMENT_CANNOTUNEQUIP_TEXT"));
			return;
		}
		
		if(onEquipItemAction != null)
		{
			onEquipItemAction(this);
		}
		
		Refresh();
	}
	
	//wrapped slot functions
	public WarehouseItemType GetCurrentEquipment() {
		return Slot.GetCurrentEquipment();
	}

	public bool HasEquipment() {
		return Slot.HasEquipment();
	}
}
