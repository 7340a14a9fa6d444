/*
 * World button whose label depends on instant: the pharma factory title when it is true, the
 * booster lab title otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldCraftingButton : WorldUI.WorldUIButton
{
	//set this to to true for medical lab crafting
	public bool instant;

	protected override string GetButtonLabel() {
		if (instant)
		{
			return LocalizationManager.GetText("UI_CRAFTING_PHARMA_FACTORY_TITLE_TEXT");
		}
		else
		{
			return LocalizationManager.GetText("UI_CRAFTING_BOOSTER_LAB_TITLE_TEXT");
		}
	}
}
