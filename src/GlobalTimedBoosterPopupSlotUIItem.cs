using TMPro;
using UnityEngine;
using UnityEngine.UI;

//popup slot item for timed global boosters. additionally shows the effects of the booster in the slot
public class GlobalTimedBoosterPopupSlotUIItem : GlobalTimedBoosterSlotUIItem
{
	[SerializeField]
	private GlobalTimedBoosterEffectsPanel boosterEffects;
	
	public override void Refresh()
	{
		base.Refresh();
		
		if(boosterEffects != null && boosterSlot != null)
			boosterEffects.ShowBoosterEffects(boosterSlot.GetCurrentEquipment());
	}
}
