/*
 * World button that only supplies the global timed boosters title as its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldTimedBoostersButton : WorldUI.WorldUIButton
{
    protected override string GetButtonLabel() {
        return LocalizationManager.GetText("UI_GLOBAL_TIMED_BOOSTERS_TITLE");
    }

}
