/*
 * World button labelled with the warehouse title; OnClick shows the warehouse UI controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldWarehouseButton : WorldUI.WorldUIButton
{
    protected override string GetButtonLabel() {
        return LocalizationManager.GetText("WAREHOUSE_UI_TITLE");
    }

    public void OnClick()
    {
        UISingleton<WarehouseUIController>.Instance.ToggleVisibility(true);
    }
}
