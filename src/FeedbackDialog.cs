using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// A basic dialog that allows the user to enter feedback. 
/// </summary>
public class FeedbackDialog : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField FeedbackInputField;
    private bool requestSent;

    public void OnConfirmButtonClick()
    {
        var feedback = FeedbackInputField.text;

        if (feedback == null || feedback.Length == 0)
        {
            ServerRespondedToFeedbackRequest(false);
            return;
        }

        // Send the request
        requestSent = true;

        if (GameStateManager.LocalPlay)
        {
            var valid = feedback != null && feedback.Length > 0;
            ServerRespondedToFeedbackRequest(valid);
        }
        else
        {
            ServerCommunicator.Instance.RequestSaveFeedback(feedback);
        }
    }

    /// <summary>
    /// Processes the result of the server response to the feedback request.
    /// </summary>
    /// <param name="success">Indicate if the feedback was saved.</param>
    public void ServerRespondedToFeedbackRequest(bool success)
    {
        // The result is not shown to the user; the thank-you message is shown in any case
        UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_THANKYOUFOR_FEEDBACK_TEXT"));
        requestSent = false;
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
}
