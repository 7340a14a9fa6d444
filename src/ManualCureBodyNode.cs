using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One symptom of the special illness on the manual cure body: it shows the symptom once a
/// treatment has revealed it, and, when selected, the treatments that may reveal it (the right one
/// and two of the same symptom group). Choosing one sends the patient for that treatment.
/// </summary>
public class ManualCureBodyNode : MonoBehaviour
{
    public SpecialSymptomType Symptom;

    public TextMeshProUGUI SymptomText;

    // shown while the node is selected
    public GameObject TreatmentsPanel;

    public List<Button> TreatmentButtons;

    public GameObject RevealedIcon;

    public void Init(int symptomIndex, Patient patient)
    {
        SpecialIllness illness = patient.Illness as SpecialIllness;
        if (illness == null || symptomIndex >= illness.SpecialSymptoms.Count)
        {
            return;
        }

        Symptom = illness.SpecialSymptoms[symptomIndex];
        bool revealed = patient.SpecialSymptoms.Contains(Symptom);
        if (SymptomText != null)
        {
            SymptomText.text = revealed ? TreatmentManager.GetTreatmentName(TreatmentManager.GetTreatmentForSymptom(Symptom)) : "?";
        }
        if (RevealedIcon != null)
        {
            RevealedIcon.SetActive(revealed);
        }

        List<TreatmentType> treatments = TreatmentManager.GetPossibleTreatments(illness, symptomIndex);
        for (int i = 0; i < TreatmentButtons.Count; i++)
        {
            Button button = TreatmentButtons[i];
            button.gameObject.SetActive(i < treatments.Count);
            if (i >= treatments.Count)
            {
                continue;
            }

            TreatmentType treatment = treatments[i];
            TextMeshProUGUI label = button.GetComponentInChildren<TextMeshProUGUI>();
            if (label != null)
            {
                label.text = TreatmentManager.GetTreatmentName(treatment);
            }
            button.interactable = !revealed && !patient.TreatmentsReceived.Contains(treatment);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => UIController.Instance.ManualCureUIController.TreatmentSelected(treatment));
        }
    }

    public void OnClick()
    {
        if (TreatmentsPanel != null)
        {
            TreatmentsPanel.SetActive(true);
        }

        ManualCureBodyPanel panel = GetComponentInParent<ManualCureBodyPanel>();
        if (panel != null)
        {
            panel.SelectNode(this);
        }
    }

    public void Deselect()
    {
        if (TreatmentsPanel != null)
        {
            TreatmentsPanel.SetActive(false);
        }
    }

    public void ToggleVisibility(bool show)
    {
        gameObject.SetActive(show);
    }
}
