using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DoozyUI;

//ui panel for timed global boosters. shows the booster slots, lets the player select an empty slot and activate a booster in it
public class GlobalTimedBoostUIPanel : MonoBehaviour {
	[SerializeField]
	private GlobalTimedBoosterEffectsPanel currentGlobalEffects;

	[SerializeField]
	private GameObject boosterSlotList;
	private List<GlobalTimedBoosterSlotUIItem> boosterSlots;
	private GlobalEffectsUIController parent;
	public EquippableItemsListPanel boosterSelectionList;

	// Use this for initialization
	void Start()
	{
		CreateBoosterSlotUiItems();
	}
	
	private void OnEnable()
	{
		//when research is done, update the booster selection list
		ResearchCraftManager.Instance.onResearchSlotFinish -= boosterSelectionList.EquipmentList.RefreshData;
		ResearchCraftManager.Instance.onResearchSlotFinish += boosterSelectionList.EquipmentList.RefreshData;
	}
	
	private void OnDisable()
	{
		ResearchCraftManager.Instance.onResearchSlotFinish -= boosterSelectionList.EquipmentList.RefreshData;
	}

	//collect the slot ui items placed under the slot list object
	private void CreateBoosterSlotUiItems()
	{
		boosterSlots = new List<GlobalTimedBoosterSlotUIItem>();
		boosterSlots.AddRange(boosterSlotList.GetComponentsInChildren<GlobalTimedBoosterSlotUIItem>());
	}
	
	
	public void Init(GlobalEffectsUIController globalEffectsUIController)
	{
		parent = globalEffectsUIController;
	}

	public void FixedUpdate()
	{
		RefreshCurrentBoosterEffects();
	}

	//refresh perks/ button states/active-in-active status etc
	public void Refresh()
	{
		if(!HospitalGlobalEffects.Instance.AreTimedBoostersUnlocked())
			return;

		RefreshBoosterSlots();
		SelectFirstSlot();
		
		GlobalTimedBoosterSlotUIItem treatSlot = EquipmentSlotUIItem.SelectedSlot as GlobalTimedBoosterSlotUIItem;
		boosterSelectionList.Refresh(treatSlot);
	}

	//update each slot with corresponding booster data
	private void RefreshBoosterSlots()
	{
		for(int i = 0; i < boosterSlots.Count; i++)
		{
			List<GlobalTimedBoosterSlot> slots = HospitalGlobalEffects.Instance.TimedBoosterSlots.BoosterSlots;
			if(i < slots.Count)
			{
				boosterSlots[i].Init(slots[i]);
				boosterSlots[i].gameObject.SetActive(true);
			} else
			{
				boosterSlots[i].Init(null);
				boosterSlots[i].gameObject.SetActive(true);
			}
		}
	}
	
	private void RefreshCurrentBoosterEffects()
	{
		if(currentGlobalEffects != null)
			currentGlobalEffects.ShowCurrentGlobalEffects();
	}

	public void OnUnlockSlotButtonClick()
	{
		bool unlocked = HospitalGlobalEffects.Instance.TimedBoosterSlots.TryUnlockNewBoosterSlot();
		if(unlocked) //booster slot is unlocked, refresh the ui
		{
			Refresh();
		}
	}

	//player has applied a selected booster item in booster slot
	public void TryToApplyBooster(WarehouseItemType booster)
	{
		if(booster == WarehouseItemType.NONE)
			return;
		
		//apply the booster item to the selected slot and then refresh the ui
		GlobalTimedBoosterSlotUIItem uiItem = EquipmentSlotUIItem.SelectedSlot as GlobalTimedBoosterSlotUIItem;
		if(uiItem != null)
		{
			uiItem.ActivateBooster(booster);
			Refresh ();
		}
	}

	//make all slot none seelcted so selection highlight is unhilighted
	private void ClearSlotSelection()
	{
		EquipmentSlotUIItem.SelectedSlot = null;
	}

	//select the first available slot and highlight it
	private void SelectFirstSlot()
	{
		ClearSlotSelection();

		for(int i = 0; i < boosterSlots.Count; i++)
		{
			GlobalTimedBoosterSlotUIItem slotUI = boosterSlots[i];
			if(slotUI.IsAvailable())
			{
				slotUI.OnButtonClick();
				break;
			}
		}
	}

	public void ToggleVisibility(bool show)
	{
		UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
	}
	
	public void OnShow()
	{
		//show booster info dialog first time this ui is shown
		if(HospitalGlobalEffects.Instance.AreTimedBoostersUnlocked() &&
		   !PlayerPrefsManager.GetIsInfoDialogShown(PlayerPrefsManager.GlobalBoosterInfoDialogShownKey) &&
		   !TutorialManager.Instance.IsGuidedTutorialActive)
		{
			GenericAdvisorDialog.Instance.ShowGlobalBoostersInfoDialog();
			PlayerPrefsManager.SetIsInfoDialogShown(PlayerPrefsManager.GlobalBoosterInfoDialogShownKey, true);
		}


		Refresh ();
	}
	
	public void OnHide()
	{
		
	}
}
