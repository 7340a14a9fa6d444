/*
 * Refresh stores the patient and draws the parts set once per showing: portrait, name, illness,
 * manual cure button and need cards. Status text and both bars are redrawn on every fixed step the
 * game loop allows, for as long as a patient is held. Hiding the panel drops the patient, which
 * stops those redraws.
 */
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info panel of the selected patient: portrait, name, illness, status, health and happiness bars
/// and the needs the patient expects. A special patient's panel offers the manual cure.
/// </summary>
public class PatientInfoController : MonoBehaviour
{
    public Image PatientPortrait;
    public TextMeshProUGUI PatientName;
    public TextMeshProUGUI IllnessName;
    public TextMeshProUGUI StatusText;
    public LoaderBar HealthBar;
    public LoaderBar HappinessBar;
    public GameObject NeedCardsParent;
    public GameObject ManualCureButton;

    /// <summary>
    /// Null when hidden or refreshed with no patient; FixedUpdate checks it before reading.
    /// </summary>
    protected Patient CurrentPatient;
    private List<PatientNeedCard> needCards;

    public virtual void Refresh(Patient patient)
    {
        CurrentPatient = patient;
        if (patient == null)
        {
            return;
        }

        if (PatientPortrait != null)
        {
            PatientPortrait.sprite = patient.GetPortrait();
        }

        if (PatientName != null)
        {
            PatientName.text = patient.GetName();
        }

        if (IllnessName != null)
        {
            IllnessName.text = patient.Illness.Name;
        }

        if (ManualCureButton != null)
        {
            // Shown only while the illness is special and IsSpecialCured is still false.
            ManualCureButton.SetActive(patient.IsIllnessSpecial && !patient.IsSpecialCured());
        }

        RefreshNeeds();
        RefreshStatus();
    }

    private void FixedUpdate()
    {
        if (CurrentPatient != null && GameLoopController.ShouldRunUpdate())
        {
            RefreshStatus();
        }
    }

    protected virtual void RefreshStatus()
    {
        if (StatusText != null)
        {
            StatusText.text = CurrentPatient.GetRichDescription();
        }

        RefreshBar(HealthBar, CurrentPatient.Health, CurrentPatient.MaxHealth);
        RefreshBar(HappinessBar, CurrentPatient.Happiness, CurrentPatient.MaxHappiness);
    }

    private static void RefreshBar(LoaderBar bar, float value, float max)
    {
        if (bar == null || max <= 0f)
        {
            return;
        }

        bar.ChangeBarFill(value / max);
        // The text shows rounded values: 45.6 of 100 reads "46/100", with the bar at 0.456.
        bar.ChangeText(Mathf.RoundToInt(value) + "/" + Mathf.RoundToInt(max));
    }

    private void RefreshNeeds()
    {
        if (NeedCardsParent == null)
        {
            return;
        }

        // Cards are collected once, inactive ones included, and reused for every later patient.
        if (needCards == null)
        {
            needCards = new List<PatientNeedCard>();
            needCards.AddRange(NeedCardsParent.GetComponentsInChildren<PatientNeedCard>(true));
        }

        // Expected needs fill the cards in enum order, one card each; needs beyond the card count
        // are not shown, and leftover cards are hidden. With three cards and two expected needs,
        // cards 0 and 1 are set and card 2 is hidden.
        int index = 0;
        foreach (PatientNeedType need in EnumUtil.GetValues<PatientNeedType>())
        {
            if (index >= needCards.Count)
            {
                break;
            }

            if (CurrentPatient.IsNeedExpected(need))
            {
                needCards[index].Init(need, CurrentPatient.GetExpectedNeedQuality(need));
                index++;
            }
        }

        for (; index < needCards.Count; index++)
        {
            needCards[index].gameObject.SetActive(false);
        }
    }

    public void ManualCureButtonClicked()
    {
        // The info panel hides, and so drops its patient, before the cure panel opens and
        // refreshes.
        ToggleVisibility(false);
        UIController.Instance.ManualCureUIController.ToggleVisibility(true);
        UIController.Instance.ManualCureUIController.Refresh();
    }

    public void ToggleVisibility(bool show)
    {
        if (!show)
        {
            CurrentPatient = null;
        }

        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
