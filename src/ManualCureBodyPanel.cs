using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Panel that contains the manual cure body UI controls
/// </summary>
public class ManualCureBodyPanel : MonoBehaviour
{
    /// <summary>
    /// Parent transform containing the body node gameobjects
    /// </summary>
    public GameObject BodyNodesParent;
    /// <summary>
    /// List of nodes on the body
    /// </summary>
    public List<ManualCureBodyNode> BodyNodes;

    /// <summary>
    /// Patient's full body portrait on top of the button panel
    /// </summary>
    [SerializeField]
    private Image PatientFullBodyPortrait;

    /// <summary>
    /// The node currently selected by the player
    /// </summary>
    private ManualCureBodyNode currentSelectedNode;

    private void Start()
    {
        BodyNodes = new List<ManualCureBodyNode>();
        BodyNodes.AddRange(BodyNodesParent.GetComponentsInChildren<ManualCureBodyNode>());
    }

    /// <summary>
    /// Updates the panel with UI controls corresponding to the patient's symptoms
    /// </summary>
    /// <param name="patient">Patient selected for manual cure</param>
    public void Refresh(Patient patient)
    {
        RefreshPatientInfo(patient);
        ResetBodyIcons();
        RefreshBodyIcons(patient);
        SelectDefaultNode(patient);
    }

    /// <summary>
    /// Sets the patient's info on the overview panel
    /// </summary>
    /// <param name="patient">Patient selected for manual cure</param>
    private void RefreshPatientInfo(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        Sprite patientSprite = PersonManager.GetPatientPortrait(patient.PatientSubClass, patient.Illness.IllnessType);

        if (PatientFullBodyPortrait != null)
        {
            PatientFullBodyPortrait.sprite = patientSprite;
        }
    }

    /// <summary>
    /// Sets all icons on the body to inactive
    /// </summary>
    private void ResetBodyIcons()
    {
        if (BodyNodes == null ||
            BodyNodes.Count == 0)
        {
            return;
        }

        for (int i = 0; i < BodyNodes.Count; i++)
        {
            if (BodyNodes[i] == null)
            {
                continue;
            }
            BodyNodes[i].ToggleVisibility(false);
        }
    }

    /// <summary>
    /// Activates the body icons related to the symptoms present in the patient's special illness
    /// </summary>
    /// <param name="patient">Patient chose for manual cure</param>
    private void RefreshBodyIcons(Patient patient)
    {
        if (patient == null ||
            BodyNodes == null ||
            BodyNodes.Count == 0)
        {
            return;
        }

        SpecialIllness illness = patient.Illness as SpecialIllness;
        // if we get here, something REALLY went wrong - maybe silly player manualcured a non-special illness?
        if (illness == null)
        {
            return;
        }

        List<SpecialSymptomType> illnessSpecialSymptoms = illness.SpecialSymptoms;
        List<ManualCureBodyNode> symptomNodes = GetSymptomNodesForIllness(illness);

        // first enable the necessary nodes
        for (int i = 0; i < BodyNodes.Count; i++)
        {
            bool isSymptomNode = symptomNodes.Contains(BodyNodes[i]);
            BodyNodes[i].ToggleVisibility(isSymptomNode);
        }

        if (symptomNodes.Count != illnessSpecialSymptoms.Count)
        {
            Debug.LogError("Number of nodes is different from number of illness symptoms! Nodes: "
                +symptomNodes.Count+". Symptoms: "+illnessSpecialSymptoms.Count);
        }

        // then initialize them with the correct symptoms
        for (int i = 0; i < symptomNodes.Count; i++)
        {
            ManualCureBodyNode node = symptomNodes[i];
            node.Init(i, patient);
        }
    }

    /// <summary>
    /// Selects the first non-healed node on the body as the default node
    /// </summary>
    /// <param name="patient">Patient chose for manual cure</param>
    private void SelectDefaultNode(Patient patient)
    {
        if (currentSelectedNode != null)
        {
            currentSelectedNode.OnClick();
        }
        // if there's no selected node select the first non-healed one
        else
        {
            for (int i = 0; i < BodyNodes.Count; i++)
            {
                SpecialIllness illness = patient.Illness as SpecialIllness;
                if (illness == null)
                {
                    return;
                }

                // select the first node that's not healed
                SpecialSymptomType nodeSymptom = illness.SpecialSymptoms[i];
                if (!patient.SpecialSymptoms.Contains(nodeSymptom))
                {
                    BodyNodes[i].OnClick();
                    currentSelectedNode = BodyNodes[i];
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Changes the "currently selected" node to the given one
    /// </summary>
    /// <param name="node">New node to be the currently selected one</param>
    public void SelectNode(ManualCureBodyNode node)
    {
        if (currentSelectedNode != null && currentSelectedNode != node)
        {
            currentSelectedNode.Deselect();
        }

        currentSelectedNode = node;
    }

    /// <summary>
    /// Selects a node that displays the given symptom
    /// </summary>
    /// <param name="symptom">Symptom to be selected</param>
    public void SelectNodeWithSymptom(SpecialSymptomType symptom)
    {
        for (int i = 0; i < BodyNodes.Count; i++)
        {
            if (BodyNodes[i] != null &&
                BodyNodes[i].Symptom == symptom)
            {
                BodyNodes[i].OnClick();
                break;
            }
        }
    }

    /// <summary>
    /// Processes this panel stated before the panel is hidden
    /// </summary>
    public void OnHide()
    {
        if (currentSelectedNode != null)
        {
            currentSelectedNode.Deselect();
            currentSelectedNode = null;
        }
    }

    /// <summary>
    /// Given an illness object, returns the symptom nodes the will be active while using that illness
    /// </summary>
    /// <param name="illness">Illness being cured manually</param>
    /// <returns>List of the body symptom nodes that will be showned during manual cure using the given illness</returns>
    private List<ManualCureBodyNode> GetSymptomNodesForIllness(SpecialIllness illness)
    {
        return BodyNodes;
    }
}
