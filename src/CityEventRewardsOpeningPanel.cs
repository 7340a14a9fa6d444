using UnityEngine;
using TMPro;

public class CityEventRewardsOpeningPanel : MonoBehaviour {

    public CityEventRankingRewardListItem RewardsPanel;
    /// <summary>
    /// The specific city event gift that is being opened.
    /// </summary>
    SupportGiftContainer currentGift;

    public void Refresh() {
        currentGift = SupportGiftsManager.GetNextUnclaimedGift();

        if(currentGift == null) {
            //if for some reason we're here even though we don't have an unclaimed gift, return
            return;
        }
        
        if (RewardsPanel != null) {

            RewardsPanel.RefreshRewardsDisplay(currentGift);
        }
    }

    /// <summary>
    /// Checks if there are any new gifts to claim when
    /// deciding if we should show this panel. 
    /// Should be called before showing the panel.
    /// </summary>
    public bool ShouldShow() {
        bool hasUnclaimedGift = (SupportGiftsManager.GetNextUnclaimedGift() != null); 
        return hasUnclaimedGift;
    }

    public void OnConfirmButtonClick() {
        SupportGiftsManager.ClaimSupportGift(currentGift);
        if (ShouldShow()) {
            Refresh();
        }
        else {
            ToggleVisibility(false);
        }
    }

    /// <summary>
    /// Hides or shows the panel. This hides the Doozy UI, not the panel object itself
    /// for convenience.
    /// </summary>
    public void ToggleVisibility(bool show) {

        DoozyUI.UIElement ui = GetComponent<DoozyUI.UIElement>();

        UIUtil.ShowHideUiElement(ui, show, false);
    }

    public void OnShow() {
        Refresh();
    }

    public void OnHide() {
       
    }
}
