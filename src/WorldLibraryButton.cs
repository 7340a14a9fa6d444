/*
 * World button labelled with the library headline; OnClick shows the patient library panel.
 */
using UnityEngine;
using TMPro;

public class WorldLibraryButton : WorldUI.WorldUIButton
{
    protected override string GetButtonLabel() {
        return LocalizationManager.GetText("UI_LIBRARY_LIBRARY_HEADLINE");
    }

    public void OnClick()
    {
		UISingleton<PatientLibraryPanel>.Instance.ToggleVisibility(true);
    }

}
