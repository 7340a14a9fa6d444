/*
 * Shows the research tree. At Start it gathers the tree items under researchTreeParent and gives
 * each a click handler that loads that craft type into the info panel. Refresh refreshes every
 * item and shows the two named UI elements. It runs on show, and whenever ResearchCraftManager
 * reports a finished research slot while this component is enabled.
 */
using System;
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;

/// <summary> Panel shown when crafting panel is minimized, shows the research tree and 
/// information about current research craft items.</summary>
public class ResearchTreePanel : MonoBehaviour 
{
    /// <summary>
    /// The ui elements that are shown.
    /// </summary>
    static string[] ShowingUIElements = new string[]
    {
        "crafting_tree",
        "crafting_tree_mask"
    };

    [SerializeField]
    GameObject researchTreeParent;
    List<ResearchTreeListItem> researchTreeItems;

    [SerializeField]
    ResearchItemInfoPanel ResearchInfoPanel;

    void Start()
    {
        // Without the includeInactive argument only active children are found, so items that are
        // inactive at Start get no click handler.
        ResearchTreeListItem[] items = researchTreeParent.GetComponentsInChildren<ResearchTreeListItem>();
        researchTreeItems = new List<ResearchTreeListItem>(items);

        Action<ResearchCraftType> onClickAction = (craftType) =>
        {
            ResearchTreeItemClicked(craftType);
        };

        int count = researchTreeItems.Count;
        for (int i = 0; i < count; i++)
        {
            researchTreeItems[i].AddOnClickAction(onClickAction);
        }
    }

    void OnEnable()
    {
        // The subscription lasts only while the panel is enabled, and OnDisable removes it.
        ResearchCraftManager.Instance.onResearchSlotFinish += Refresh;
    }

    void OnDisable()
    {
        ResearchCraftManager.Instance.onResearchSlotFinish -= Refresh;
    }

    #region Refresh and Logic

    public void Refresh()
    {
        RefreshResearchTree();
        ToggleVisibility(true);
    }

    void RefreshResearchTree()
    {
        int count = researchTreeItems.Count;
        for (int i = 0; i < count; i++)
        {
            researchTreeItems[i].Refresh();
        }
    }

    public void ResearchTreeItemClicked(ResearchCraftType craftType)
    {
        ResearchInfoPanel.Refresh(craftType);
    }

    #endregion

    public void ToggleVisibility(bool show)
    {
        int count = ShowingUIElements.Length;
        for (int i = 0; i < count; i++)
        {
            // Elements are shown or hidden by name, using the names in ShowingUIElements.
            UIUtil.ShowHideUiElement(ShowingUIElements[i], show, false);
        }
    }

    #region Show and Hide

    public void OnShow()
    {
        // The info panel stays hidden until a tree item is clicked.
        ResearchInfoPanel.ToggleVisibility(false);
        Refresh();
    }

    public void OnHide()
    {
        ResearchInfoPanel.ToggleVisibility(false);
        // Hiding the tree also hides the research UI controller.
        UIController.Instance.ResearchUIController.ToggleVisibility(false);
    }

    #endregion
}
