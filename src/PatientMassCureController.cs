using DoozyUI;
using UnityEngine;

/// <summary>
/// Controls the mass cure panel, which is only usable once instant boosters are unlocked
/// </summary>
public class PatientMassCureController : MonoBehaviour
{
    public GameObject WorldButton;

    public PatientOverviewUIController PatientOverviewUIController;

    /// <summary>
    /// Panel shown instead of the patient overview while instant boosters are locked
    /// </summary>
    public GameObject BoostersLockedPanel;

    public void ToggleVisibility(bool show)
    {
        if (show)
        {
            if (TutorialActionManager.CheckResearchTutorialStart())
            {
                return;
            }

            // show either the locked panel or the patient overview
            bool boostersUnlocked = HospitalGlobalEffects.Instance.AreInstantBoostersUnlocked();
            BoostersLockedPanel.SetActive(!boostersUnlocked);
            PatientOverviewUIController.ToggleVisibility(boostersUnlocked);
        }
        else
        {
            BoostersLockedPanel.SetActive(false);
            PatientOverviewUIController.ToggleVisibility(false);
        }

        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
