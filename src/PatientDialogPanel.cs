/*
 * Shows the dialog panel for a patient held by a dialog blocker and resolves the player's choice.
 * Refresh stores the blocker and patient, then fills the portrait, option buttons, required items,
 * reason text and rewards. It then shows every element named by DoozyUIElements.
 * DialogOptionSelected, called with the chosen option, shows a success or failure result, hides
 * the main panel and returns the game to idle. The element list is a virtual property, so a
 * subclass can show a different set of panels through the same ToggleVisibility.
 */
using DG.Tweening;
using DoozyUI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
public class PatientDialogPanel : MonoBehaviour
{
	public Image PatientPortrait;

	public TextMeshProUGUI DialogReasonText;

	public RewardsPanel RewardsPanel;

	/// <summary>
	/// Button slots are filled in order from the dialog's options; slots beyond the option count
	/// are hidden.
	/// </summary>
	public List<PatientDialogOptionItem> optionButtons;

	public WarehouseItemsDictPanel DialogItemsPanel;

	private PatientDialogBlocker currentDialog;

	public UIElement MainDialogPanel;

	public PatientDialogResultPanel DialogResultPanel;

	private Patient currentPatient;

	public static string[] doozyUIElements = new string[3]
	{
		"patient_dialog_mask",
		"patient_dialog_panel",
		"patient_dialog_rewards"
	};

	public virtual string[] DoozyUIElements
	{
		get
		{
			return doozyUIElements;
		}
	}

	public virtual void Refresh(Patient patient)
	{
		// A patient whose current blocker is missing or is not a dialog blocker leaves the panel
		// as it was.
		if (patient.CurrentBlocker == null || !(patient.CurrentBlocker is PatientDialogBlocker))
		{
			return;
		}
		PatientDialogBlocker dialogBlocker = patient.CurrentBlocker as PatientDialogBlocker;
		currentDialog = dialogBlocker;
		if (currentDialog == null)
		{
			return;
		}
		// Set before the option buttons are initialized, because each button is given this
		// patient.
		currentPatient = patient;
		if (PatientPortrait != null)
		{
			PatientPortrait.sprite = PersonManager.GetPatientPortrait(patient.PatientSubClass, patient.Illness.IllnessType);
		}
		RefreshOptionButtons();
		RefreshRequiredItems();
		RefreshDialogText();
		RefreshRewards();
		ToggleVisibility(true);
	}

	private void RefreshRequiredItems()
	{
		if (DialogItemsPanel == null || currentDialog == null)
		{
			return;
		}
		PatientItemsDialogBlocker itemsBlocker = currentDialog as PatientItemsDialogBlocker;
		if (itemsBlocker != null)
		{
			DialogItemsPanel.Refresh(itemsBlocker.RequiredItems);
		}
	}

	private void RefreshOptionButtons()
	{
		if (currentDialog == null)
		{
			return;
		}
		int i;
		List<DialogOption> dialogOptions = currentDialog.GetDialogOptions();
		// Pairs options with buttons by index; a null slot skips its option rather than shifting
		// it. With 2 options and 4 buttons, buttons 0 and 1 are set up and the second loop hides 2
		// and 3. With more options than buttons, the extra options are not shown.
		for (i = 0; i < dialogOptions.Count && i < optionButtons.Count; i++)
		{
			PatientDialogOptionItem patientDialogOptionItem = optionButtons[i];
			if (patientDialogOptionItem == null)
			{
				continue;
			}
			patientDialogOptionItem.Init(dialogOptions[i], currentPatient);
			optionButtons[i].gameObject.SetActive(true);
		}
		for (; i < optionButtons.Count; i++)
		{
			PatientDialogOptionItem unusedOptionItem = optionButtons[i];
			if (!(unusedOptionItem == null))
			{
				unusedOptionItem.gameObject.SetActive(false);
			}
		}
	}

	private void RefreshDialogText()
	{
		if (currentDialog == null)
		{
			return;
		}
		// The reason is requested with a null patient.
		string reason = currentDialog.GetReason(null);
		if (DialogReasonText != null)
		{
			DialogReasonText.text = reason;
		}
	}

	private void RefreshRewards()
	{
		// Without rewards, the rewards panel keeps whatever it showed last.
		if (currentDialog == null || currentDialog.Rewards == null)
		{
			return;
		}
		if (RewardsPanel != null)
		{
			RewardsPanel.RefreshRewardDisplay(currentDialog.Rewards);
		}
	}

	public void DialogOptionSelected(DialogOption selectedOption)
	{
		if (currentDialog == null)
		{
			return;
		}
		// VIP patients receive their score-based rewards from VipData instead of the dialog's
		// fixed rewards, and a negative option shows its own result text. Both paths hide the main
		// panel and revert the game to idle.
		bool isPositive = selectedOption.IsPositive;
		if (isPositive)
		{
			RewardItem rewards = null;
			if (currentPatient != null && currentPatient.VipData != null)
			{
				rewards = currentPatient.VipData.GetReceivedRewards();
			}
			else
			{
				rewards = currentDialog.Rewards;
			}
			DialogResultPanel.ShowSuccessPanel(rewards);
			AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.DialogCompleted, -1f, default(Vector3));
		}
		else
		{
			DialogResultPanel.ShowFailurePanel(selectedOption.ResultText);
		}
		UIUtil.ShowHideUiElement(MainDialogPanel, false, false);
		GameController.Instance.RevertToIdle();
	}

	public void DialogRewardsClosed()
	{
		// After the rewards are collected, the warehouse UI opens when the player's warehouse
		// reports an overflow.
		if (Warehouse.PlayerWarehouse.ShouldShowOverflowDialog())
		{
			UISingleton<WarehouseUIController>.Instance.ToggleVisibility(true);
		}
	}

	public void GoToStoreButtonClicked()
	{
		ToggleVisibility(false);
		GameController.Instance.RevertToIdle();
		UIController.Instance.UpdateUIState();
		GeneralUIHelpers.GoToWarehouseStore();
	}

	public void ToggleVisibility(bool show)
	{
		// Goes through the virtual property, so a subclass's element names are the ones used.
		for (int i = 0; i < DoozyUIElements.Length; i++)
		{
			UIUtil.ShowHideUiElement(DoozyUIElements[i], show, false);
		}
	}

	public void OnShow()
	{
		// Each time the panel shows, the result panel left from a previous choice is hidden.
		DialogResultPanel.ToggleVisibility(false, true);
	}

	public void OnHide()
	{
		currentPatient = null;
		GameController.Instance.RevertToIdle();
	}
}
