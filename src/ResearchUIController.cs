/*
 * Unity controller for the research panel. The world button opens it unless a tutorial step takes
 * over, and OnShow and OnHide track visibility and toggle the sub-panels. Refresh lets the locked
 * panel decide whether the panel closes again or the research tree is shown. Finished research
 * refreshes the success panel only while the panel is visible.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ResearchUIController : MonoBehaviour
{
    public GameObject WorldResearchButton;

    public CraftingResearchLockedPanel LockedPanel;
    public ResearchTreePanel ResearchTreePanel;
    public ResearchSuccessPanel ResearchSuccessPanel;

    bool isVisible;

    public void Refresh()
    {
        bool needsUnlock = LockedPanel.RefreshResearchLockedPanel();

        if (needsUnlock)
        {
            ToggleVisibility(false);
        }
        else
        {
            ResearchTreePanel.ToggleVisibility(true);
        }
    }

    public void ResearchWorldButtonClicked()
    {
        if (TutorialActionManager.CheckResearchTutorialStart())
        {
            return;
        }

        ToggleVisibility(true);
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(gameObject.GetComponent<DoozyUI.UIElement>(), show, false);
    }

    public void OnShow()
    {
        isVisible = true;
        Refresh();
    }

    public void OnHide()
    {
        isVisible = false;
        ResearchTreePanel.ToggleVisibility(false);
        ResearchSuccessPanel.ToggleVisibility(false);
    }

    /// <summary>
    /// Called from ResearchCraftManager.FinishResearch; while hidden, nothing is refreshed.
    /// </summary>
    public void ResearchFinished(ResearchCraftType researchType)
    {
        if(isVisible && ResearchSuccessPanel != null)
        {
            ResearchSuccessPanel.Refresh(researchType);
        }
    }
}
