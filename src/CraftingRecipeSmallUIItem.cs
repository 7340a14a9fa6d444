/*
 * Small tile of a recipe in the crafting window's recipe list: the cure's image and name, greyed
 * out with a lock until the recipe is researched. A click selects the tile (one selected tile for
 * all, shown by its glow) and passes the recipe to the action set with AddOnClickAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CraftingRecipeSmallUIItem : MonoBehaviour
{
    public Image ItemImage;
    public TextMeshProUGUI NameText;
    public GameObject LockedPanel;
    public GameObject SelectedGlow;

    private CraftingRecipe recipe;
    private Action<CraftingRecipe> onClickAction;

    private static CraftingRecipeSmallUIItem selectedItem;
    public static CraftingRecipeSmallUIItem SelectedItem
    {
        get { return selectedItem; }
        set
        {
            if (selectedItem != null)
            {
                selectedItem.ToggleSelected(false);
            }
            selectedItem = value;
            if (selectedItem != null)
            {
                selectedItem.ToggleSelected(true);
            }
        }
    }

    private void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    public void Init(CraftingRecipe craftingRecipe)
    {
        recipe = craftingRecipe;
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
        if (LockedPanel != null)
        {
            LockedPanel.SetActive(!ResearchCraftManager.Instance.IsRecipeDiscovered(recipe.RecipeType));
        }
        ToggleSelected(this == selectedItem);
    }

    public void AddOnClickAction(Action<CraftingRecipe> action)
    {
        onClickAction = action;
    }

    public void OnClick()
    {
        SelectedItem = this;
        if (onClickAction != null)
        {
            onClickAction(recipe);
        }
    }

    private void ToggleSelected(bool selected)
    {
        if (SelectedGlow != null)
        {
            SelectedGlow.SetActive(selected);
        }
    }
}
