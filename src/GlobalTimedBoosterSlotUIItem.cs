/*
 * One timed global booster slot: the booster running in it with the time it has left, or an empty
 * slot to pick a booster for, or (no slot given) a slot still to be unlocked. ActivateBooster puts
 * the chosen booster in the slot and starts it.
 */
using UnityEngine;
using TMPro;

public class GlobalTimedBoosterSlotUIItem : EquipmentSlotUIItem
{
    public TextMeshProUGUI TimerText;
    public GameObject LockedPanel;
    public GameObject ActivePanel;

    protected GlobalTimedBoosterSlot boosterSlot;

    public void Init(GlobalTimedBoosterSlot slot)
    {
        boosterSlot = slot;
        base.Init(slot);
        Refresh();
    }

    public override void Refresh()
    {
        if (LockedPanel != null)
        {
            LockedPanel.SetActive(boosterSlot == null);
        }
        if (ActivePanel != null)
        {
            ActivePanel.SetActive(boosterSlot != null && boosterSlot.IsActive);
        }
        base.Refresh();
        RefreshTimer();
    }

    private void FixedUpdate()
    {
        if (boosterSlot != null && boosterSlot.IsActive)
        {
            RefreshTimer();
        }
    }

    private void RefreshTimer()
    {
        if (TimerText != null)
        {
            bool active = boosterSlot != null && boosterSlot.IsActive;
            TimerText.text = active ? StringUtil.GetTimeString(boosterSlot.BoosterTimer.TimeRemaining, false) : string.Empty;
        }
    }

    // a slot that is unlocked and runs no booster
    public bool IsAvailable()
    {
        return boosterSlot != null && boosterSlot.CanBeUsed();
    }

    public override void OnButtonClick()
    {
        if (boosterSlot == null)
        {
            return;
        }
        base.OnButtonClick();
    }

    public void ActivateBooster(WarehouseItemType booster)
    {
        if (!IsAvailable())
        {
            return;
        }
        if (!boosterSlot.EquipItem(booster))
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("EQUIPMENT_WRONGTYPE_TEXT"));
            return;
        }
        boosterSlot.ActivateItem();
        AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.PatientGivenCure);
        Refresh();
    }
}
