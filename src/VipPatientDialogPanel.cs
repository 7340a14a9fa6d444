/*
 * Extends the patient dialog panel with a VIP section showing score, rewards and illness name. It
 * swaps in its own mask and panel element names, so the base ToggleVisibility shows the VIP
 * versions while sharing the rewards element.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
public class VipPatientDialogPanel : PatientDialogPanel
{
	public UIElement VipPatientPanel;

	public VipPatientScorePanel VipPatientScore;

	public VipPatientRewardsPanel VipPatientRewards;

	public TextMeshProUGUI PatientIllnessName;

	public static string[] doozyUIElements = new string[3]
	{
		"vip_patient_dialog_mask",
		"vip_patient_dialog_panel",
		"patient_dialog_rewards"
	};

	public override string[] DoozyUIElements
	{
		get
		{
			return doozyUIElements;
		}
	}

	public override void Refresh(Patient patient)
	{
		// The VIP section is refreshed even when the base refresh returned early for a patient
		// without a dialog blocker.
		base.Refresh(patient);
		RefreshVipPatientPanel(patient);
	}

	private void RefreshVipPatientPanel(Patient patient)
	{
		// A null or non-VIP patient hides the VIP section.
		if (patient == null || patient.PatientClass != PatientClass.Vip)
		{
			UIUtil.ShowHideUiElement(VipPatientPanel, false, false);
			return;
		}
		if (VipPatientScore != null)
		{
			VipPatientScore.Refresh(patient);
		}
		if (VipPatientRewards != null)
		{
			VipPatientRewards.Refresh(patient.VipData);
		}
		if (PatientIllnessName != null)
		{
			PatientIllnessName.text = patient.Illness.Name;
		}
		UIUtil.ShowHideUiElement(VipPatientPanel, true, false);
	}
}
