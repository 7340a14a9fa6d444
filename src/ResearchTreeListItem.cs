/*
 * One node of the research tree, for the recipe set on it in the scene: the cure's image and name,
 * its research level, and whether it is locked, being researched or can be researched now. A click
 * passes the recipe to the action set with AddOnClickAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResearchTreeListItem : MonoBehaviour
{
    public ResearchCraftType ResearchType;

    public Image ItemImage;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI LevelText;
    public GameObject LockedPanel;
    public GameObject ResearchablePanel;
    public GameObject InResearchPanel;

    private Action<ResearchCraftType> onClickAction;

    private void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    public void AddOnClickAction(Action<ResearchCraftType> action)
    {
        onClickAction = action;
    }

    public void Refresh()
    {
        CraftingRecipe recipe = ResearchCraftManager.GetCraftingRecipe(ResearchType);
        if (recipe == null)
        {
            return;
        }

        ResearchCraftManager manager = ResearchCraftManager.Instance;
        bool discovered = manager.IsRecipeDiscovered(ResearchType);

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
            LevelText.text = discovered ? string.Format("{0}/{1}", manager.GetBoosterLevel(ResearchType) + 1, CraftingDefinition.GetMaxLevel(ResearchType) + 1) : string.Empty;
        }
        if (LockedPanel != null)
        {
            LockedPanel.SetActive(!discovered && !manager.IsRecipeResearchable(ResearchType));
        }
        if (ResearchablePanel != null)
        {
            ResearchablePanel.SetActive(manager.ItemBeingResearched != ResearchType && (discovered ? manager.CanUpgradeRecipe(ResearchType) : manager.IsRecipeResearchable(ResearchType)));
        }
        if (InResearchPanel != null)
        {
            InResearchPanel.SetActive(manager.ItemBeingResearched == ResearchType);
        }
    }

    public void OnClick()
    {
        if (onClickAction != null)
        {
            onClickAction(ResearchType);
        }
    }
}
