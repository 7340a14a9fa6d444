/*
 * Base of the shop's cards (rooms, props and the premium shop's packages): a scroller cell with
 * the offer's name, image and price, a locked panel with the reason, and a background tinted when
 * the player already has all they may have. Subclasses give the offer through the getters and
 * make the purchase in TryToPurchase; the buy button calls PurchaseButtonClicked and the info
 * button shows GetInfoPopupText in a popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;

public abstract class ShopCard : EnhancedScrollerCellView
{
    public TextMeshProUGUI cardNameText;
    public TextMeshProUGUI cardPriceText;
    public Image cardImage;
    public Image cardBackground;
    public Color FullCardColor = Color.gray;

    public GameObject LockedPanel;
    public TextMeshProUGUI LockedText;

    public virtual void Refresh()
    {
        if (cardNameText != null)
        {
            cardNameText.text = GetName();
        }
        if (cardImage != null)
        {
            cardImage.sprite = GetSprite();
        }
        RefreshCardPrice();
        RefreshLockedDisplay();
    }

    protected virtual void RefreshCardPrice()
    {
        if (cardPriceText != null)
        {
            cardPriceText.text = UIUtil.GetMoneyBasedColoredText(GetPrice(), GetCurrency());
        }
    }

    protected virtual void RefreshLockedDisplay()
    {
        if (LockedPanel != null)
        {
            LockedPanel.SetActive(IsLocked());
        }
        if (LockedText != null)
        {
            LockedText.text = GetLockedText();
        }
    }

    // full: the player owns as many as allowed
    protected void RefreshCardColor(bool isFull)
    {
        if (cardBackground != null)
        {
            cardBackground.color = isFull ? FullCardColor : Color.white;
        }
    }

    public void PurchaseButtonClicked()
    {
        if (TryToPurchase())
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
        }
        else
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.InvalidPlacement);
        }
    }

    public void InfoButtonClicked()
    {
        UIPopup.Instance.ShowPopup(GetComponent<RectTransform>(), GetInfoPopupText(), PopupDirection.Up);
    }

    protected abstract bool TryToPurchase();

    protected abstract string GetName();

    protected virtual long GetPrice()
    {
        return 0;
    }

    protected abstract Sprite GetSprite();

    protected virtual Currency GetCurrency()
    {
        return Currency.Regular;
    }

    protected virtual string GetInfoPopupText()
    {
        return string.Empty;
    }

    protected virtual bool IsLocked()
    {
        return false;
    }

    protected virtual string GetLockedText()
    {
        return string.Empty;
    }
}
