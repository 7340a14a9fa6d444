/*
 * Shows the paint pack of the current premium sale as a popup that closes itself. On show, OnShow
 * refreshes the total-value label and the floor, inner wall and outer wall images from the sale.
 * It then starts a 5-second timer that hides the popup through the attached UI element. Showing
 * the popup again restarts the timer rather than running two.
 */
using DoozyUI;
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PremiumSalePaintPackPopup : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI TotalValueLabel;
    [SerializeField]
    Image FloorImage, InnerWallImage, OuterWallImage;

    Coroutine hidePopupCoroutine;

    void Refresh()
    {
        PremiumSale sale = PremiumSaleManager.Instance.CurrentSale;
        RefreshLabels(sale);
        RefreshPackImages(sale);
    }

    void RefreshLabels(PremiumSale sale)
    {
        if (TotalValueLabel != null)
        {
            // The label is the sale's bonus paint value followed by the localized text; a value of
            // 300 becomes "300 " plus that text.
            int value = sale.GetBonusPaintsValue();
            string displayText = LocalizationManager.GetText("DOUBLE_VALUE_TEXT");
            TotalValueLabel.text = value + " " + displayText;
        }
    }

    void RefreshPackImages(PremiumSale sale)
    {
        // Only the first bonus paint of each kind is pictured; an empty array leaves that image as
        // it was.
        if (FloorImage != null && sale.BonusFloors.Length > 0)
        {
            Sprite paintIcon = PaintDefinition.GetFloorDefinition(sale.BonusFloors[0]).GetSprite();
            FloorImage.sprite = paintIcon;
        }

        if (InnerWallImage != null && sale.BonusInnerWalls.Length > 0)
        {
            Sprite paintIcon = PaintDefinition.GetInnerWallDefinition(sale.BonusInnerWalls[0]).GetSprite();
            InnerWallImage.sprite = paintIcon;
        }

        if (OuterWallImage != null && sale.BonusOuterWalls.Length > 0)
        {
            Sprite paintIcon = PaintDefinition.GetOuterWallDefinition(sale.BonusOuterWalls[0]).GetSprite();
            OuterWallImage.sprite = paintIcon;
        }
    }

    // Called from editor (assigned in prefab)
    public void ToggleVisibility(bool show)
    {
        UIElement element = GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(element, show, false);
    }

    // Called from editor (assigned in prefab)
    public void OnShow()
    {
        Refresh();

        // If we are not hiding this automatically, we end up with double timers
        if (hidePopupCoroutine != null)
        {
            StopCoroutine(hidePopupCoroutine);
            hidePopupCoroutine = null;
        }
        hidePopupCoroutine = StartCoroutine(HideDialogDelay(5));
    }

    IEnumerator HideDialogDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        ToggleVisibility(false);
    }

    // Called from editor (assigned in prefab)
    public void OnHide()
    {
    }
}
