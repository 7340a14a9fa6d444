/*
 * Polls the game loop's connection-lost flag on every physics step and shows the dialog while the
 * connection is down. Once reconnection has failed, it swaps the reconnecting panel for the
 * return-to-login controls.
 */
using DoozyUI;
using UnityEngine;

public class ConnectionLossDialog : UISingleton<ConnectionLossDialog> {

	public GameObject ReturnToLoginButton;
	public GameObject ReconnectingPanel;
	public GameObject BackToLoginPanel;

	void FixedUpdate () {

		switch (GameLoopController.Instance.ConnectionLost) {
			case true: {
					ToggleVisibility (true);

					bool reconnectionFailed = GameLoopController.Instance.HasReconnectionFailed ();

					// After a failed reconnection, the login button and back-to-login panel appear
					// and the reconnecting panel hides; before that, the reverse holds.
					ReturnToLoginButton.gameObject.SetActive (reconnectionFailed);
					ReconnectingPanel.gameObject.SetActive (!reconnectionFailed);
					BackToLoginPanel.gameObject.SetActive (reconnectionFailed);

					break;
				}

			case false: {
					ToggleVisibility (false);
					break;
				}
		}

	}

	public void ReturnToLoginButtonClicked () {
		GameLoopController.Instance.CloseHospitalSceneAndReload (true);
	}

	public void ToggleVisibility (bool show) {
		UIElement panel = GetComponent<UIElement> ();
		UIUtil.ShowHideUiElement (panel, show, false);
	}

	/// <summary>
	/// Restores the reconnecting layout so the next connection loss starts there.
	/// </summary>
	public void OnHide () {
		ReconnectingPanel.gameObject.SetActive (true);
		BackToLoginPanel.gameObject.SetActive (false);
	}

}
