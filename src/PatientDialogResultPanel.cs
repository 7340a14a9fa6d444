using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// Shown after a patient dialog option was chosen: the rewards the patient gave for a positive
/// choice, or the option's result text for a negative one.
/// </summary>
public class PatientDialogResultPanel : MonoBehaviour
{
    public GameObject SuccessPanel;
    public GameObject FailurePanel;
    public RewardsPanel Rewards;
    public TextMeshProUGUI FailureText;

    public void ShowSuccessPanel(RewardItem rewards)
    {
        SuccessPanel.SetActive(true);
        FailurePanel.SetActive(false);
        if (Rewards != null && rewards != null)
        {
            Rewards.RefreshRewardDisplay(rewards);
        }
        ToggleVisibility(true, false);
    }

    public void ShowFailurePanel(string resultText)
    {
        SuccessPanel.SetActive(false);
        FailurePanel.SetActive(true);
        if (FailureText != null)
        {
            FailureText.text = resultText;
        }
        ToggleVisibility(true, false);
    }

    public void ToggleVisibility(bool show, bool instant)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, instant);
    }

    public void CloseButtonClicked()
    {
        ToggleVisibility(false, false);

        PatientDialogPanel dialogPanel = GetComponentInParent<PatientDialogPanel>();
        if (dialogPanel != null)
        {
            dialogPanel.ToggleVisibility(false);
            dialogPanel.DialogRewardsClosed();
        }
    }
}
