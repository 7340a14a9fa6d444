/*
 * World button that only supplies the paint shop title as its label.
 */
using UnityEngine;
using TMPro;

public class WorldPaintShopButton : WorldUI.WorldUIButton
{

	protected override string GetButtonLabel()
	{
		return LocalizationManager.GetText("PAINT_SHOP_TITLE");
	}
}
