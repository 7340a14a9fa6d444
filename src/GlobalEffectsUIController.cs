/*
 * The global boosters window: the timed boosters panel (its slots and the boosters to start in
 * them) and the instant boosters, used on the hospital's patients at once. The player's choice goes
 * to the booster slots of HospitalGlobalEffects.
 */
using DoozyUI;
using UnityEngine;

public class GlobalEffectsUIController : MonoBehaviour
{
    public GlobalTimedBoostUIPanel TimedBoostersPanel;
    public EquippableItemsListPanel InstantBoostersList;
    public EquipmentSlotUIItem InstantBoosterSlotUIItem;

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
        TimedBoostersPanel.ToggleVisibility(show);
        if (!show)
        {
            InstantBoostersList.ToggleVisibility(false);
            return;
        }

        TimedBoostersPanel.Init(this);
        TimedBoostersPanel.boosterSelectionList.SetEquipAction(TimedBoostersPanel.TryToApplyBooster);
        TimedBoostersPanel.OnShow();
        RefreshInstantBoosters();
    }

    private void RefreshInstantBoosters()
    {
        if (!HospitalGlobalEffects.Instance.AreInstantBoostersUnlocked())
        {
            InstantBoostersList.ToggleVisibility(false);
            return;
        }
        InstantBoosterSlotUIItem.Init(HospitalGlobalEffects.Instance.InstantBoosterSlot);
        InstantBoostersList.SetEquipAction(UseInstantBooster);
        InstantBoostersList.Refresh(InstantBoosterSlotUIItem);
    }

    private void UseInstantBooster(WarehouseItemType booster)
    {
        GlobalInstantBoosterSlot slot = HospitalGlobalEffects.Instance.InstantBoosterSlot;
        if (slot.EquipItem(booster) && slot.ActivateBooster())
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.PatientGivenCure);
        }
        else
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("EQUIPMENT_WRONGTYPE_TEXT"));
        }
    }
}
