/*
 * World button that only supplies the patient list title as its label.
 */
using UnityEngine;
using TMPro;

public class WorldPatientOverviewButton : WorldUI.WorldUIButton
{

    protected override string GetButtonLabel() {
        return LocalizationManager.GetText("UI_PATIENT_OVERVIEW_PATIENT_LIST_TITLE");
    }

}
