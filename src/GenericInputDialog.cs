/*
 * Shows one reusable text-entry dialog and passes the typed text to a callback supplied by the
 * caller. ShowInputDialog stores the callbacks and opens the panel. Confirm hands the raw text to
 * the confirm callback, which must close the dialog itself; cancel always closes it.
 * ShowResetHospitalDialog uses this to make the player retype a random six-digit code, after which
 * HospitalResetConfirmed clears the saved hospital and player data and starts a new hospital.
 */
using System; 
using TMPro;
using UnityEngine;
using UnityEngine.UI; 
 
/// <summary> 
/// Utility script for a dialog that asks the user to enter text and confirm or cancel. 
/// 
/// A global instance is available through GenericInputDialog.Instance. 
/// 
/// </summary> 
public class GenericInputDialog : MonoBehaviour
{
    private static GenericInputDialog instance;

    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI InfoText;
    public TMP_InputField InputField;

    Action<string> onConfirmInputAction;
    Action onCancelAction;

    public static GenericInputDialog Instance
    {
        get
        {
            if (instance == null)
            {
                // The lookup happens on first use, so Instance works even before Start has
                // assigned the field.
                instance = GameObject.FindObjectOfType<GenericInputDialog>();
            }

            return instance;
        }
    }

    #region Unity Methods
    private void Start()
    {
        if (instance == null)
        {
            instance = this;
        }

        // The dialog starts hidden and opens only through ShowInputDialog.
        ToggleVisibility(false);
    }

    #endregion 

    public void ShowInputDialog(string titleText, string infoText, Action<string> onConfirm, Action onCancel)
    {
        TitleText.text = titleText;
        InfoText.text = infoText;

        onConfirmInputAction = onConfirm;
        onCancelAction = onCancel;

        ToggleVisibility(true);
    }

    public void PlayerConfirmedInput()
    {
        var input = InputField.text;

        // When a confirm callback exists, the dialog is not hidden here; the reset callback hides
        // it itself on a mismatch.
        if (onConfirmInputAction != null)
        {
            onConfirmInputAction(input);
        }
        else
        {
            ToggleVisibility(false);
        }
    }

    public void PlayerCancelled()
    {
        if (onCancelAction != null)
        {
            onCancelAction();
        }

        ToggleVisibility(false);
    }

    public void ToggleVisibility(bool show)
    {
        var uiEl = GetComponent<DoozyUI.UIElement>();
        UIUtil.ShowHideUiElement(uiEl, show, false);
    }

    public bool IsVisible()
    {
        return this.gameObject.activeSelf;
    }


    public static void ShowResetHospitalDialog()
    {
        var titleText = LocalizationManager.GetText("INFOMESSAGES_RESET_CONFIRM_TITLE");

        // The upper bound of the int overload is exclusive, so the code is in the range 100000 to
        // 999998 and always has six digits.
        int randNum = UnityEngine.Random.Range(100000, 999999);
        var infoText = string.Format(LocalizationManager.GetText("INFOMESSAGES_RESET_TYPECODE_TEXT"), randNum);

        Action<string> onConfirm = (string input) =>
        {
            var code = randNum.ToString();
            // An exact comparison on the untrimmed input: stray spaces or any other extra
            // characters cancel the reset.
            bool equal = string.Compare(code, input) == 0;

            if (equal)
            {
                HospitalResetConfirmed();
            }
            else
            {
                Instance.ToggleVisibility(false);
                UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_RESET_CANCELLED_TEXT"));
            }
        };

        // With no cancel callback, cancelling only hides the dialog.
        Instance.ShowInputDialog(titleText, infoText, onConfirm, null);
        Instance.InputField.Select();
    }

    public static void HospitalResetConfirmed()
    {
        UIController.Instance.HideAllUIElements();
        UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_RESET_CONFIRMED_TEXT"));
        AnalyticsManager.HospitalReset();

        // Both flags are set on the profile before the saved data is cleared and the hospital is
        // restarted.
        PlayerProfile.CurrentPlayer.HasResetData = true;
        PlayerProfile.CurrentPlayer.IsNewlyRegistered = true;

        // Remove saved data
        PlayerPrefsManager.SetSavedHospital(null);
        PlayerPrefsManager.SetSavedPlayer(null, true);
        Hospital.ClearHospital();

        GameLoopController.Instance.StartHospital();
    }
}
