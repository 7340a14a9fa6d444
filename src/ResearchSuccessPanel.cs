/*
 * Shown when a research finishes while the research window is open: the cure researched or
 * upgraded, its new level and its booster stats.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Fills the panel for one finished research and shows it. Each UI reference may be left unset in
/// the scene, and that part is then skipped.
/// </summary>
public class ResearchSuccessPanel : MonoBehaviour
{
    public Image ItemImage;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI LevelText;
    public ResearchBoosterInfoStats BoosterStats;

    /// <summary>
    /// If the research type has no crafting recipe, the method returns before anything changes, so
    /// the panel is neither shown nor heard.
    /// </summary>
    public void Refresh(ResearchCraftType researchType)
    {
        CraftingRecipe recipe = ResearchCraftManager.GetCraftingRecipe(researchType);
        if (recipe == null)
        {
            return;
        }
        if (ItemImage != null)
        {
            ItemImage.sprite = WarehouseItemDefinition.GetItemSprite(recipe.Result);
        }
        if (NameText != null)
        {
            NameText.text = WarehouseItemDefinition.GetItemName(recipe.Result);
        }
        if (LevelText != null)
        {
            // Booster and max levels count from zero, so one is added to each side: booster level
            // 2 of max level 4 shows "3/5".
            LevelText.text = string.Format("{0}/{1}", ResearchCraftManager.Instance.GetBoosterLevel(researchType) + 1, CraftingDefinition.GetMaxLevel(researchType) + 1);
        }
        if (BoosterStats != null)
        {
            BoosterStats.Init(recipe, false);
        }
        ToggleVisibility(true);
        AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.QuestCompleted);
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
