/*
 * World button that only supplies the localized helicopter title as its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldHelicopterButton : WorldUI.WorldUIButton
{


    protected override string GetButtonLabel() {
        return LocalizationManager.GetText("UI_HELICOPTER_TITLE_TEXT");
    }

}
