using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// The welcome back dialog shown when the player's hospital has loaded: greets the player and
/// tells how long the hospital ran without them and what happened meanwhile (the time simulator's
/// stats: patients admitted, cured and lost, reputation gained and lost). Closing it lets
/// UIController show what waits next (a delayed level up, the daily streak reward or a sale).
/// </summary>
public class WelcomeUIController : MonoBehaviour
{
    public TextMeshProUGUI WelcomeText;
    public TextMeshProUGUI TimeAwayText;
    public TextMeshProUGUI PatientsAdmittedText;
    public TextMeshProUGUI PatientsCuredText;
    public TextMeshProUGUI PatientsCureFailedText;
    public TextMeshProUGUI ReputationText;

    public void Refresh()
    {
        if (WelcomeText != null)
        {
            WelcomeText.text = string.Format(LocalizationManager.GetText("UI_WELCOME_BACK_TEXT"), PlayerProfile.CurrentPlayer.Name);
        }
        if (TimeAwayText != null)
        {
            string timeAway = StringUtil.GetTimeString(HospitalTimeSimulator.GetSecondsToSimulate(), false);
            TimeAwayText.text = string.Format(LocalizationManager.GetText("UI_WELCOME_TIMEAWAY_TEXT"), timeAway);
        }
        if (PatientsAdmittedText != null)
        {
            PatientsAdmittedText.text = HospitalTimeSimulator.PatientsAdmitted.ToString();
        }
        if (PatientsCuredText != null)
        {
            PatientsCuredText.text = HospitalTimeSimulator.PatientsCured.ToString();
        }
        if (PatientsCureFailedText != null)
        {
            PatientsCureFailedText.text = HospitalTimeSimulator.PatientsCureFailed.ToString();
        }
        if (ReputationText != null)
        {
            ReputationText.text = UIUtil.GetColoredText(Constants.HexColorLightGreen, "+" + HospitalTimeSimulator.ReputationGained)
                + " " + UIUtil.GetColoredText(Constants.HexColorRed, "-" + HospitalTimeSimulator.ReputationLost);
        }
    }

    public void CloseButtonClicked()
    {
        ToggleVisibility(false);
        UIController.Instance.WelcomeDialogHidden();
    }

    public void ToggleVisibility(bool show)
    {
        if (show)
        {
            Refresh();
        }
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
