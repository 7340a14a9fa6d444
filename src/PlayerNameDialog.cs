/*
 * Collects a new player name and trims it. In local play it checks the name here for length and
 * forbidden characters; online it sends the name to the server with non-ASCII characters encoded.
 * Both routes end in ServerRespondedToNameChange. On success that closes the dialog and applies
 * the stored inputName to the profile and the main UI; on failure it opens an option dialog with
 * the reason. inputName is kept in a field because a server reply arrives separately from the
 * click, so the name from the last confirm is the one applied. ToggleVisibility does nothing while
 * another hospital is being visited.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using DoozyUI;
using DG.Tweening;

/// <summary>
/// A basic dialog that allows the user to enter a name. 
/// </summary>
public class PlayerNameDialog : MonoBehaviour
{
    public UIElement BlackMask;
    public UIElement NamePanel;
    public TMP_InputField NameInputField;

    string inputName;

    // Characters that are not allowed in names
    const string forbiddenNameChars = "[\\'`:;|,]";

    /// <summary>
    /// The bounds are inclusive and apply after trimming: a 4-letter name is rejected, and names of
    /// 6 to 30 characters pass.
    /// </summary>
    const int MinNameLength = 6;
    const int MaxNameLength = 30;

    public void OnConfirmButtonClick()
    {
        inputName = NameInputField.text;
        // Trimming first means input made only of spaces becomes empty and takes the invalid-name
        // branch.
        inputName = inputName.Trim();

        if (inputName == null || inputName.Length == 0)
        {
            string invalidNameString = LocalizationManager.GetText("GENERIC_ALERT_PLAYER_NAME_INVALID");
            ServerRespondedToNameChange(false, invalidNameString);
            return;
        }

        if (GameStateManager.LocalPlay)
        {
            CheckLocalPlayName(inputName);
        }
        else
        {
            string nameToSend = inputName;
            // Only the copy that is sent is encoded; inputName stays unencoded so the reply
            // applies the name as typed.
            nameToSend = StringUtil.EncodeNonAsciiCharacters(nameToSend);
            ServerCommunicator.Instance.RequestNameChange(nameToSend);
        }
    }

    private void CheckLocalPlayName(string name)
    {
        // The length and character rules are checked here only for local play.
        bool valid = name != null && name.Length >= MinNameLength && name.Length <= MaxNameLength;

        if (!valid)
        {
            string shortMessage = LocalizationManager.GetText("PLAYER_NAME_TOO_SHORT_TEXT");
            string formattedMessage = string.Format(shortMessage, MinNameLength, MaxNameLength);
            ServerRespondedToNameChange(false, formattedMessage);
            return;
        }

        // Check for invalid name special characters
        var regex = new Regex(forbiddenNameChars);
        // The pattern is one character class matching an apostrophe, backtick, colon, semicolon,
        // pipe or comma; any single occurrence rejects the name.
        var match = regex.Match(name);
        if (match.Success)
        {
            ServerRespondedToNameChange(false, LocalizationManager.GetText("PLAYER_NAME_INVALID_CHARACTERS_TEXT"));
            return;
        }

        // Success
        ServerRespondedToNameChange(true, string.Empty);
    }

    /// <summary>
    /// Processes the result of the server response to the name change request.
    /// </summary>
    /// <param name="success">Indicate if the provided name was accepted.</param>
    /// <param name="message">If <paramref name="success"/> was <c>false</c>, indicates the rejection reason.</param>
    public void ServerRespondedToNameChange(bool success, string message)
    {
        if (success)
        {
            ToggleVisibility(false);
            PlayerProfile.CurrentPlayer.Name = inputName;

            UIController.Instance.MainUIController.RefreshName(inputName);
        }
        else
        {
            var invailidNameString = LocalizationManager.GetText("GENERIC_ALERT_PLAYER_NAME_INVALID");
            // No callbacks, hide on action, default button texts, cancel button hidden and no X
            // button: the result is a single OK button that closes the message.
            GenericOptionDialog.ShowDialog(invailidNameString, message, null, null,
                                           true, string.Empty, string.Empty, true, false);
        }
    }

    public void ToggleVisibility(bool show)
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }
        UIUtil.ShowHideUiElement(BlackMask, show, false);
        UIUtil.ShowHideUiElement(NamePanel, show, false);
    }

    public void OnShow()
    {
        // Pre-fills the field with the current name each time the dialog is shown.
        NameInputField.text = PlayerProfile.CurrentPlayer.Name;
    }

    public void OnHide()
    {

    }

    public bool IsVisible()
    {
        return NamePanel.gameObject.activeSelf;
    }

    public void ZoomToDialog()
    {
        // With this setting on, the camera move and the dialog are both skipped.
        if (HossimSettings.EditorSkipEnabled)
        {
            return;
        }

        // A fixed world point that the camera centres on before zooming to the minimum zoom level.
        var target = new Vector3(-0.5f, 0, 4f);
        CameraManager.Instance.AnimateCameraOverTarget(target, false);
        CameraManager.Instance.AnimateCameraZoom(HossimSettings.MinZoomLevel, 0.5f);

        ToggleVisibility(true);
    }
}
