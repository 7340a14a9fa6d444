/*
 * World button that only supplies the medical store title as its label.
 */
using UnityEngine;
using TMPro;

public class WorldMedicalStoreButton : WorldUI.WorldUIButton
{

	protected override string GetButtonLabel() {
		return LocalizationManager.GetText("UI_MEDICAL_STORE_TITLE");
	}
    
}
