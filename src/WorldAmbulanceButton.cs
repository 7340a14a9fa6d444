/*
 * World button whose only change to the base is its localized ambulance title label.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldAmbulanceButton : WorldUI.WorldUIButton {

    protected override string GetButtonLabel() {
        return LocalizationManager.GetText("UI_AMBULANCE_TITLE_TEXT");
    }

}
