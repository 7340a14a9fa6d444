/*
 * A scroller cell for one hospital alert. Init stores the alert and copies its name and
 * description into the labels, and the two click handlers either run the alert's action or ask the
 * alert manager to remove it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class HospitalAlertListItem : EnhancedScrollerCellView
{
    public TextMeshProUGUI AlertName;
    public TextMeshProUGUI AlertDesc;

    HospitalAlert alert;

    public void Init(HospitalAlert alert)
    {
        // A null alert keeps the previously stored alert and label texts.
        if (alert == null)
        {
            return;
        }

        this.alert = alert;
        RefreshName();
        RefreshDesc();
    }

    private void RefreshName()
    {
        if (AlertName != null)
        {
            AlertName.text = alert.Name;
        }
    }

    private void RefreshDesc()
    {
        if (AlertDesc != null)
        {
            AlertDesc.text = alert.Description;
        }
    }

    /// <summary>
    /// Runs the stored alert's own action. Nothing happens if Init has never received an alert.
    /// </summary>
    public void AlertClicked()
    {
        if (alert != null)
        {
            alert.ExecuteAlertAction();
        }
    }

    public void RemoveClicked()
    {
        HospitalAlertManager.Instance.RemoveAlert(alert);
    }
}
