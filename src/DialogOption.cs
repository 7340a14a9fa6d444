/// <summary>
/// Container for patient dialog blockers
/// </summary>
using System;
using UnityEngine;

/// <summary>
/// A patient dialog choice: localized option and result texts, whether it is positive, a condition
/// deciding whether it can be chosen, and an action run when it is.
/// </summary>
public class DialogOption {

    /// <summary>
    /// Nullable, if valid set this onto patient as his dialob blocker if this option is chosen
    /// </summary>
    public PatientDialogBlocker TargetDialog;

    /// <summary>
    /// Localization keys; OptionText and ResultText look the text up on every read.
    /// </summary>
    private string optionTextKey;
    private string resultTextKey;

    public bool IsPositive;

    /// <summary>
    /// Action, that happens when this option is clicked, return false if its a no-go
    /// </summary>
    public Func<Patient, bool> OptionAction;

    /// <summary>
    /// Condition for this option to appear in UI, if none is assigned - ignore it 
    /// else - always check it
    /// </summary>
    public Func<Patient, bool> OptionCondition;

    public DialogOption(string optionTextKey, string resultText, bool isPositive,
        Func<Patient, bool> optionCondition, Func<Patient, bool> optionAction)
    {
        this.optionTextKey = optionTextKey;
        this.resultTextKey = resultText;
        this.IsPositive = isPositive;
        this.OptionCondition = optionCondition;
        this.OptionAction = optionAction;
    }

    public string OptionText { get { return LocalizationManager.GetText(optionTextKey); } }

    public string ResultText { get { return LocalizationManager.GetText(resultTextKey); } }

    public bool CanChooseOption(Patient patient)
    {
        if (patient == null)
            return false;

        if (this.OptionCondition != null)
            return OptionCondition.Invoke(patient);

        return true;
    }

    /// <summary>
    /// Re-checks the condition before acting, so an option that became invalid after it was
    /// displayed does nothing; the result is the action's return value, and a missing patient,
    /// failed condition or missing action gives false.
    /// </summary>
    public bool ChooseOption(Patient patient)
    {
        if (patient == null)
            return false;

        if (!CanChooseOption(patient))
            return false;

        if(OptionAction != null)
            return OptionAction.Invoke(patient);

        return false;
    }
}
