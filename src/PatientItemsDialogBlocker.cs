/*
 * A dialog blocker that asks the player to hand over warehouse items, adding a give-cures option
 * after the base dialog options. When stock suffices, choosing the option removes the items and
 * completes the dialog. Otherwise it opens the missing-resources dialog, whose callback completes
 * the dialog and drives the matching patient panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;
public class PatientItemsDialogBlocker : PatientDialogBlocker
{
	public Dictionary<WarehouseItemType, int> RequiredItems;

	public PatientItemsDialogBlocker(string reason, RewardItem rewards, Dictionary<WarehouseItemType, int> requiredItems) : base(reason, rewards)
	{
		// Copies the entries so later changes to the caller's dictionary do not alter what is
		// required.
		RequiredItems = new Dictionary<WarehouseItemType, int>();
		foreach (WarehouseItemType key in requiredItems.Keys)
		{
			RequiredItems[key] = requiredItems[key];
		}
	}

	protected override void InitDialogOptions()
	{
		base.InitDialogOptions();
		DialogOption giveCuresOption = new DialogOption("UI_SPECREQUEST_BUTTON_GIVECURES_TEXT", "UI_SPECREQUEST_RESULT_SUCCESS_TEXT", true, (Patient patient) => true, null);
		// Assigned after construction because the callback passes giveCuresOption itself to the
		// panel, which a lambda inside the constructor call could not reference. Returns true only
		// when the items were taken here.
		Func<Patient, bool> optionAction = delegate(Patient patient)
		{
			if (RequiredItemsCheck())
			{
				TakeRequiredItems();
				SuccessfulOptionSelected(patient);
				Analytics.CustomEvent("PatientGivenCures");
				QuestManager.PatientGivenCures();
				return true;
			}
			// The callback repeats the success steps and, since this action returned false, shows
			// the result through the VIP or regular panel's DialogOptionSelected.
			GenericAdvisorDialog.Instance.ShowMissingResourcesDialog(0L, RequiredItems, delegate
			{
				SuccessfulOptionSelected(patient);
				Analytics.CustomEvent("PatientGivenCures");
				QuestManager.PatientGivenCures();
				if (patient.PatientClass == PatientClass.Vip)
				{
					UIController.Instance.VipPatientDialogPanel.DialogOptionSelected(giveCuresOption);
				}
				else
				{
					UIController.Instance.PatientDialogPanel.DialogOptionSelected(giveCuresOption);
				}
			}, "Patient", "PatientGivenCures", string.Empty);
			return false;
		};
		giveCuresOption.OptionAction = optionAction;
		AddDialogOption(giveCuresOption);
	}

	public bool RequiredItemsCheck()
	{
		return Warehouse.PlayerWarehouse.ItemStockCheck(RequiredItems);
	}

	private void TakeRequiredItems()
	{
		Warehouse.PlayerWarehouse.RemoveItems(RequiredItems);
	}
}
