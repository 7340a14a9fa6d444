using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of all hospital beauty levels: icon, name and the beauty each needs; levels above the
/// hospital's current one are grayed out and the current one is marked.
/// </summary>
public class BeautyLevelsListPanel : UISingleton<BeautyLevelsListPanel>
{
    private static readonly string[] DoozyUIElements = new string[]
    {
        "beauty_levels_list_panel",
        "beauty_levels_list_mask"
    };

    public List<SimpleItemDisplayCard> LevelCards;

    public void Refresh()
    {
        List<BeautyQualityLevel> levels = AestheticsDefinition.BeautyQualityLevels;
        int currentIndex = AestheticsNeedManager.Instance.GetCurrentBeautyQualityLevelIndex();

        int i = 0;
        for (; i < levels.Count && i < LevelCards.Count; i++)
        {
            BeautyQualityLevel level = levels[i];
            int requiredBeauty = AestheticsNeedManager.Instance.GetBeautyLevelReqBeauty(level);
            LevelCards[i].Init(level.GetIcon(), level.GetName(), requiredBeauty.ToString(), i == currentIndex, false);
            LevelCards[i].SetMaterial(i > currentIndex ? ResourcesManager.Instance.GrayscaleMat : null);
        }

        for (; i < LevelCards.Count; i++)
        {
            LevelCards[i].gameObject.SetActive(false);
        }
    }

    public void ToggleVisibility(bool flag)
    {
        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], flag, false);
        }

        if (flag)
        {
            Refresh();
        }
    }
}
