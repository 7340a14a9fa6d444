using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// The general tips: while the player places a newly bought room or prop, a tip panel tells what
/// the item is and does. The player can switch the tips off in the settings; the choice is kept in
/// the player prefs, and a new hospital starts with the tips on.
/// </summary>
public class GeneralTipManager : MonoBehaviour
{
    public TextMeshProUGUI TipTitleText;
    public TextMeshProUGUI TipText;

    private static bool tipsEnabled;

    public static bool TipsEnabled
    {
        get { return tipsEnabled; }
        set
        {
            tipsEnabled = value;
            PlayerPrefsManager.SetShowGeneralTips(value);
        }
    }

    public static void Init()
    {
        tipsEnabled = PlayerPrefsManager.GetShowGeneralTips();
    }

    public static void InitNewHospital()
    {
        TipsEnabled = true;
    }

    public void ShowTipForItem(GridItem item)
    {
        if (item == null || !TipsEnabled || GameStateManager.IsVisitingHospital || TutorialManager.Instance.IsGuidedTutorialActive)
        {
            ToggleVisibility(false);
            return;
        }

        if (TipTitleText != null)
        {
            TipTitleText.text = item.GetName();
        }
        if (TipText != null)
        {
            TipText.text = item.GetLongDescription();
        }
        ToggleVisibility(true);
    }

    public void CloseButtonClicked()
    {
        ToggleVisibility(false);
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
