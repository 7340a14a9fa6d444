/*
 * Drives the loading screen by polling the game's current loading phase every physics step and
 * turning it into a bar fill, a localized phase caption, a tip and the player's friendly id. The
 * tip key is picked once in Start and re-localized on each step, while the bar and caption follow
 * the phase as it changes.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using DoozyUI;
 


public class LoadingScreenUIController : MonoBehaviour {
	public UIElement LoadingScreen;
	public LoaderBar LoadingBar;
	public TextMeshProUGUI LoadingScreenText;
	public TextMeshProUGUI LoadingTipsText;
	public TextMeshProUGUI PlayerIdText;

	private string currentLoadingTip; //we keep a constant tip for an entire session
	
	void Start () {
		currentLoadingTip = GetRandomLoadingTip();
	}
	
	
	public void FixedUpdate() {
		RefreshUI();
	}

	public void RefreshUI() {
		int currentLoadingPhase = GameStateManager.CurrentLoadingPhase;
		UpdateLoadingBarProgress(currentLoadingPhase);
		UpdateLoadingPhase(currentLoadingPhase);
		UpdateLoadingTip();
		UpdatePlayerID();
	}

	private string GetRandomLoadingTip() {
		List<string> loadingTipsKeys = LocalizationKeys.LoadingTipsKeys;
		// Random.Range with int arguments excludes the upper bound, so the index stays within the
		// key list.
		int index = UnityEngine.Random.Range(0, loadingTipsKeys.Count);
		return loadingTipsKeys[index];
	}
	
	public void UpdateLoadingBarProgress(int currentPhase) {
		// The cast avoids integer division; phase 3 of 12 phases gives a fill of 0.25.
		float progressPercentage = (float)currentPhase / HossimSettings.HospitalLoadingPhases;
		
		if(LoadingBar != null) {
			LoadingBar.ChangeBarFill(progressPercentage);
		}
	}

	private void UpdateLoadingPhase(int currentPhase) {
		List<string> loadingPhaseKeys = LocalizationKeys.LoadingPhasesKeys;

		// Phases past the end of the key list leave the previous caption in place.
		if(currentPhase < loadingPhaseKeys.Count) {
			string loadingText = LocalizationManager.GetText(loadingPhaseKeys[currentPhase]);
			LoadingScreenText.text = loadingText;
		}
	}

	private void UpdateLoadingTip() {
		if (LoadingTipsText != null) {
			string tipText = LocalizationManager.GetText(currentLoadingTip);
			LoadingTipsText.text = tipText;
		}
	}

	private void UpdatePlayerID() {
		if(PlayerIdText != null) {
			string playerId = string.Empty;
			if(PlayerProfile.CurrentPlayer != null) {
				playerId = PlayerProfile.CurrentPlayer.FriendlyId;
			}
			PlayerIdText.text = playerId;
		}
	}
	
	public void ToggleLoadingScreen(bool show) {
		UIUtil.ShowHideUiElement(LoadingScreen, show);
	}
}
