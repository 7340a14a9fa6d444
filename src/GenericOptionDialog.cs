using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Utility script that creates a generic message dialog box with up to two options for confirm/cancel.
/// 
/// You don't need to create a new instance of this class, there is a global instance you can use:
/// GenericOptionDialog.ShowDialog(title, info, onConfirm, onCancel);
/// 
/// </summary>
public class GenericOptionDialog : UISingleton<GenericOptionDialog>
{
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI InfoText;

    public TextMeshProUGUI ConfirmButtonText;
    public TextMeshProUGUI CancelButtonText;
    public Button CancelButton;

    Action onConfirmAction;
    Action onCancelAction;
    public Button XButton;

    bool hideOnaction;

    /// <summary>
    /// Shows the standard modal dialog that shows the supplied title and info, and that calls the supplied methods when a user clicks
    /// one of the two buttons. The buttons can also hide the dialog automatically when clicked.
    /// </summary>
    /// <param name="title"> The title of the dialog. </param>
    /// <param name="info"> The dialog info text. </param>
    /// <param name="onConfirm"> The method that will be called when the user confirms. </param>
    /// <param name="onCancel"> The method that will be called when the user clicks the x button or cancels. </param>
    /// <param name="hideOnAction"> True if you want the dialog to hide itself when a user makes a choice. </param>
    public static void ShowDialog(string title, string info, Action onConfirm, Action onCancel, bool hideOnAction = true, string confirmBtnText = "",
        string cancelBtnText = "", bool hideCancelButton = false, bool showXButton = false)
    {
        if (UISingleton<GenericOptionDialog>.Instance == null)
        {
            return;
        }

        if (confirmBtnText == string.Empty)
        {
            confirmBtnText = LocalizationManager.GetText("CONFIRMATION_OK");
        }
        if (cancelBtnText == string.Empty)
        {
            cancelBtnText = LocalizationManager.GetText("CONFIRMATION_CANCEL");
        }

        UISingleton<GenericOptionDialog>.Instance.UpdateTitle (title);
        UISingleton<GenericOptionDialog>.Instance.UpdateInfo (info);

        UISingleton<GenericOptionDialog>.Instance.onConfirmAction = onConfirm;
        UISingleton<GenericOptionDialog>.Instance.onCancelAction = onCancel;
        UISingleton<GenericOptionDialog>.Instance.ConfirmButtonText.text = confirmBtnText;
        UISingleton<GenericOptionDialog>.Instance.CancelButtonText.text = cancelBtnText;
        UISingleton<GenericOptionDialog>.Instance.CancelButton.gameObject.SetActive(!hideCancelButton);

        UISingleton<GenericOptionDialog>.Instance.hideOnaction = hideOnAction;
        UISingleton<GenericOptionDialog>.Instance.XButton.gameObject.SetActive(showXButton);

        UISingleton<GenericOptionDialog>.Instance.ToggleVisibility(true);
    }

    public void UpdateTitle (string title)
    {
        if (TitleText != null)
        {
            TitleText.text = title;
        }
    }

    public void UpdateInfo (string info)
    {
        if (InfoText != null)
        {
            InfoText.text = info;
        }
    }

    public void OnConfirmClick ()
    {
        if (hideOnaction)
        {
            ToggleVisibility (false);
        }

        if (onConfirmAction != null)
        {
            onConfirmAction ();
        }
    }

    public void OnCancelClick ()
    {
        if (hideOnaction)
        {
            ToggleVisibility (false);
        }

        if (onCancelAction != null)
        {
            onCancelAction ();
        }
    }

    public void ToggleVisibility (bool show)
    {
        var uiEl = GetComponent<DoozyUI.UIElement> ();
        UIUtil.ShowHideUiElement(uiEl, show, false);
    }

    public static void ShowResetHospitalDialog ()
    {
        var title = LocalizationManager.GetText("SYSTEM_RESETHOSPITAL_NAME");
        var text = LocalizationManager.GetText("SYSTEM_RESETHOSPITAL_DESC");

        Action onconfirm = delegate ()
        {
            GenericInputDialog.ShowResetHospitalDialog();
        };

        GenericOptionDialog.ShowDialog(title, text, onconfirm, null);
    }
}
