using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button of the patient dialog showing one dialog option. Tapping it chooses the option for the
/// patient; when the option's action goes through, the dialog panel shows the result.
/// </summary>
public class PatientDialogOptionItem : MonoBehaviour
{
    public TextMeshProUGUI OptionText;
    public Button OptionButton;

    private DialogOption option;
    private Patient patient;

    private void Awake()
    {
        if (OptionButton != null)
        {
            OptionButton.onClick.AddListener(OptionClicked);
        }
    }

    public void Init(DialogOption dialogOption, Patient dialogPatient)
    {
        option = dialogOption;
        patient = dialogPatient;

        if (OptionText != null)
        {
            OptionText.text = option.OptionText;
        }

        if (OptionButton != null)
        {
            OptionButton.interactable = option.CanChooseOption(patient);
        }
    }

    public void OptionClicked()
    {
        if (option == null || patient == null)
        {
            return;
        }

        // Read before choosing: a chosen option may change the patient's state.
        bool isVip = patient.PatientClass == PatientClass.Vip;
        if (option.ChooseOption(patient))
        {
            PatientDialogPanel panel = isVip ? UIController.Instance.VipPatientDialogPanel : UIController.Instance.PatientDialogPanel;
            panel.DialogOptionSelected(option);
        }
    }
}
