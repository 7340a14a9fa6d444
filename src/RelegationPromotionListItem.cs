/*
 * Label cell that marks the start of the promotion or relegation zone in a league group list.
 */
using TMPro;
using UnityEngine;

public class RelegationPromotionListItem : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
    [SerializeField]
    TextMeshProUGUI CellLabel;

    public void Refresh(bool isPromotion)
    {
        // The flag picks which localized zone text is shown; true means promotion.
        string labelText = string.Empty;
        if (isPromotion)
        {
            labelText = LocalizationManager.GetText("UI_LEAGUES_PROMOTION_ZONE_TEXT");
        }
        else
        {
            labelText = LocalizationManager.GetText("UI_LEAGUES_RELEGATION_ZONE_TEXT");
        }

        if (CellLabel != null)
        {
            CellLabel.text = labelText;
        }
    }
}
