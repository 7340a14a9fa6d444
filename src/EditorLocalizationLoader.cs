/*
 * In the editor only, loads the saved language at Awake when none is loaded yet.
 */
using UnityEngine;

public class EditorLocalizationLoader : MonoBehaviour
{
	private void Awake()
	{
		if (!LocalizationManager.IsLanguageLoaded() && Application.isEditor)
		{
			LocalizationManager.LoadSavedLanguage();
		}
	}
}
