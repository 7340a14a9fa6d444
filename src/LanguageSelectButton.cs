/*
 * A button that shows one language's localized name and, when clicked, makes that language current
 * and reloads the hospital scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectButton : MonoBehaviour
{
    private TextMeshProUGUI LanguageNameLabel;
    private Image FlagImage;

    public LanguageType ButtonLanguage;
    
    private void Start()
    {
        // GetComponentInChildren also checks this object itself and takes the first label found;
        // the label and the button are each optional.
        LanguageNameLabel = transform.GetComponentInChildren<TextMeshProUGUI>();
        if (LanguageNameLabel != null)
        {
            LanguageNameLabel.text = LanguagesData.GetLanguageLocalizedName(ButtonLanguage);
        }
        var button = GetComponent<Button>();
        if(button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    private void OnClick()
    {
		LocalizationManager.CurrentLanguage = ButtonLanguage;
		GameLoopController.Instance.CloseHospitalSceneAndReload(true);
    }
}
