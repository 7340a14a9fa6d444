using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manual cure of the selected special patient. The body panel shows the illness's symptom nodes;
/// a treatment chosen for a node sends the patient to the treatment's room, where the symptom is
/// revealed. Once every symptom is revealed the player diagnoses the illness among the special
/// illnesses showing those symptoms; a wrong diagnosis sends the patient home.
/// </summary>
public class ManualCureUIController : MonoBehaviour
{
    public ManualCureBodyPanel BodyPanel;
    public TextMeshProUGUI PatientNameText;
    public TextMeshProUGUI SymptomsFoundText;
    public GameObject DiagnosisPanel;
    public GameObject DiagnosisButtonsParent;
    public GameObject DiagnosisButtonPrefab;

    private readonly List<GameObject> diagnosisButtons = new List<GameObject>();

    private Patient CurrentPatient
    {
        get { return GameController.Instance.CurrentPerson as Patient; }
    }

    public void Refresh()
    {
        Patient patient = CurrentPatient;
        SpecialIllness illness = patient != null ? patient.Illness as SpecialIllness : null;
        if (illness == null)
        {
            return;
        }

        BodyPanel.Refresh(patient);

        if (PatientNameText != null)
        {
            PatientNameText.text = patient.GetName();
        }

        int found = 0;
        for (int i = 0; i < illness.SpecialSymptoms.Count; i++)
        {
            if (patient.SpecialSymptoms.Contains(illness.SpecialSymptoms[i]))
            {
                found++;
            }
        }

        if (SymptomsFoundText != null)
        {
            SymptomsFoundText.text = found + "/" + illness.SpecialSymptoms.Count;
        }

        bool canDiagnose = found == illness.SpecialSymptoms.Count && !patient.IsCuredSuccessfully;
        DiagnosisPanel.SetActive(canDiagnose);
        if (canDiagnose)
        {
            RefreshDiagnosisOptions(patient);
        }
    }

    private void RefreshDiagnosisOptions(Patient patient)
    {
        List<IllnessType> options = new List<IllnessType>();
        for (int i = 0; i < IllnessManager.SpecialIllnesses.Count; i++)
        {
            SpecialIllness candidate = IllnessManager.GetIllnessByType(IllnessManager.SpecialIllnesses[i]) as SpecialIllness;
            if (candidate != null && patient.SpecialSymptoms.TrueForAll(candidate.HasSymptom))
            {
                options.Add(candidate.IllnessType);
            }
        }

        for (int i = 0; i < options.Count; i++)
        {
            if (i >= diagnosisButtons.Count)
            {
                diagnosisButtons.Add(Instantiate(DiagnosisButtonPrefab, DiagnosisButtonsParent.transform, false));
            }

            IllnessType illnessType = options[i];
            GameObject buttonObj = diagnosisButtons[i];
            TextMeshProUGUI label = buttonObj.GetComponentInChildren<TextMeshProUGUI>();
            if (label != null)
            {
                label.text = IllnessManager.GetIllnessByType(illnessType).Name;
            }

            Button button = buttonObj.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => DiagnosisSelected(illnessType));
            }
            buttonObj.SetActive(true);
        }

        for (int i = options.Count; i < diagnosisButtons.Count; i++)
        {
            diagnosisButtons[i].SetActive(false);
        }
    }

    /// <summary>
    /// Sends the patient to the best room for the chosen treatment. In the manual cure tutorial the
    /// cough check may be skipped without a room: its symptom is then revealed at once, and the
    /// tutorial's frame waiting for the examination goes on; at its last frame the pick is the
    /// player's decision, whether or not a room can take the patient.
    /// </summary>
    public void TreatmentSelected(TreatmentType treatment)
    {
        Patient patient = CurrentPatient;
        if (patient == null)
        {
            return;
        }

        TutorialActionManager.ManualCureDecisionMade(patient);
        if (!TreatmentManager.IsTreatmentPossible(treatment))
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("UI_MANUALCURE_NOROOM_TEXT"));
            return;
        }

        if (!TreatmentManager.TryToEnqueuePatientForTreatment(treatment, patient))
        {
            if (!TutorialActionManager.CanSkipManualCureDiagnosis(treatment))
            {
                UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("UI_MANUALCURE_NOROOM_TEXT"));
                return;
            }
            TreatmentManager.ApplyTreatmentToPatient(treatment, patient);
            TutorialActionManager.FrameTargetTapped();
        }

        Refresh();
    }

    public void DiagnosisSelected(IllnessType illnessType)
    {
        Patient patient = CurrentPatient;
        if (patient == null)
        {
            return;
        }

        patient.Diagnose(illnessType);
        TutorialActionManager.ManualCureDecisionMade(patient);
        ToggleVisibility(false);
        GameController.Instance.RevertToIdle();
        UIController.Instance.UpdateUIState();
    }

    public void ToggleVisibility(bool show)
    {
        if (!show)
        {
            BodyPanel.OnHide();
        }

        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
