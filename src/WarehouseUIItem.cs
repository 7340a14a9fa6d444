/*
 * Base tile of a warehouse item: its name, image and background, for the item type given to Init.
 * It is a scroller cell, so list controllers can show it in EnhancedScroller lists. A click (the
 * tile's Button, or a call to OnClick) passes the tile to the action set with AddOnClickAction,
 * unless CanClick refuses it. NONE shows an empty tile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;

public class WarehouseUIItem : EnhancedScrollerCellView
{
    public Image Background;
    public Image ItemImage;
    public TextMeshProUGUI NameText;

    public WarehouseItemType ItemType;

    private Action<WarehouseUIItem> onClickAction;

    protected virtual void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    public void Init(WarehouseItemType itemType)
    {
        ItemType = itemType;
        Refresh();
    }

    public virtual void Refresh()
    {
        RefreshItemName();
        RefreshItemImage();
    }

    protected virtual void RefreshItemName()
    {
        if (NameText != null)
        {
            NameText.text = ItemType == WarehouseItemType.NONE ? string.Empty : WarehouseItemDefinition.GetItemName(ItemType);
        }
    }

    protected virtual void RefreshItemImage()
    {
        if (ItemImage == null)
        {
            return;
        }
        bool hasItem = ItemType != WarehouseItemType.NONE;
        if (hasItem)
        {
            ItemImage.sprite = WarehouseItemDefinition.GetItemSprite(ItemType);
        }
        ItemImage.gameObject.SetActive(hasItem);
    }

    // one action per tile: setting a new one replaces the last, as list cells are reused
    public void AddOnClickAction(Action<WarehouseUIItem> action)
    {
        onClickAction = action;
    }

    public virtual void OnClick()
    {
        if (!CanClick())
        {
            return;
        }
        if (onClickAction != null)
        {
            onClickAction(this);
        }
    }

    protected virtual bool CanClick()
    {
        return true;
    }
}
