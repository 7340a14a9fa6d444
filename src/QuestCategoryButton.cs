/*
 * A quest-category tab that tells the quest UI which category was picked. It shows an alert icon
 * while any active quest in its category can be completed.
 */
using EnhancedUI.EnhancedScroller;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestCategoryButton : TabButtonToggle {

	[SerializeField] private QuestChainCategoryType category;
	QuestCategoryButton selectedButton;

    [SerializeField]
    private GameObject AlertIcon;

	protected override void Awake() {
		
		base.Awake();

		var button = GetComponent<Button>();
		if (button != null) {
			button.onClick.AddListener(OnClick);
		}

        // Without an inspector reference, the icon is looked up by the child name "alert_icon"; if
        // none is found the alert stays off.
        if (AlertIcon == null)
        {
            var alertIconTransform = transform.FindDeepChild("alert_icon");
            if (alertIconTransform != null)
            {
                AlertIcon = alertIconTransform.gameObject;
            }
        }
	}
    

	public override void Refresh() {

        RefreshAlertIcon();
    }

    private void RefreshAlertIcon()
    {
        if (AlertIcon == null)
            return;

        var questChainsInCategory = QuestChainCategory.GetQuestChains(category);

        // Stops at the first active quest that is in this category and can be completed; if none
        // is found the icon is hidden.
        for (int i=0;i<QuestManager.ActiveQuests.Count;i++)
        {
            if (questChainsInCategory.Contains(QuestManager.ActiveQuests[i].ChainType) &&
                QuestManager.ActiveQuests[i].CanComplete())
            {
                ToggleAlertIcon(true);
                return;
            }
        }

        ToggleAlertIcon(false);
    }

    void ToggleAlertIcon(bool show)
    {
        if (AlertIcon != null)
        {
            AlertIcon.gameObject.SetActive(show);
        }
    }

	public void OnClick() {
		UIController.Instance.QuestUIController.OnCategoryButtonClick(category);
        // Clicking hides the icon until the next Refresh.
        ToggleAlertIcon(false);
    }

}
