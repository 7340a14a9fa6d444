/*
 * World button whose only override is the localized research title label.
 */
using TMPro;
using UnityEngine;

public class WorldResearchBUtton : WorldUI.WorldUIButton
{

    protected override string GetButtonLabel()
    {
        return LocalizationManager.GetText("UI_RESEARCH_TITLE_TEXT");
    }

}
