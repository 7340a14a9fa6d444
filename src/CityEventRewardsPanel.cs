/*
 * Sets the localized panel title once on start, passes refresh requests to its reward list, and
 * shows or hides by activating or deactivating its own game object.
 */
using UnityEngine;
using TMPro;

public class CityEventRewardsPanel : MonoBehaviour {
    [SerializeField] TextMeshProUGUI PanelTitle;
    [SerializeField] CityEventRewardsListController RewardsList;

    private void Start() {
        RefreshLocalizedLabels();
    }

    private void RefreshLocalizedLabels() {
        if(this.PanelTitle != null) {
            string text = LocalizationManager.GetText("UI_EVENTS_REWARDS_TITLE_TEXT");
            this.PanelTitle.text = text;
        }
    }

    public void Refresh() {
        RewardsList.Refresh();
    }

    public void ToggleVisibility(bool show) {
        gameObject.SetActive(show);
    }
}
