/*
 * World button labelled with the trade offer title; OnClick shows the blueprint store panel and
 * then refreshes it.
 */
using UnityEngine;

public class WorldButtonTradeOffer : WorldUI.WorldUIButton
{
    protected override string GetButtonLabel() {
        return LocalizationManager.GetText("TRADE_OFFER_UI_TITLE");
    }

	public void OnClick()
	{
		UISingleton<BlueprintStoreUIPanel>.Instance.ToggleVisibility(true);
        UISingleton<BlueprintStoreUIPanel>.Instance.Refresh();
	}
}
