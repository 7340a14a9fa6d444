/*
 * A patient list cell for special and VIP patients. It adds a rich status line and a VIP banner to
 * the base name and portrait, and redraws itself on every physics step through FixedUpdate.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SpecialPatientListItem : PatientListItem
{
    public TextMeshProUGUI TimeLeft;
    public GameObject VipBanner;

    public override void Refresh()
    {
        base.Refresh();

        if (Patient == null)
        {
            return;
        }

        if (TimeLeft != null)
        {
            var status = Patient.GetRichDescription();
            TimeLeft.text = status;
        }

        if (VipBanner != null)
        {
            // The banner is shown only for patients whose class is Vip.
            VipBanner.SetActive(Patient.PatientClass == PatientClass.Vip);
        }
    }

    /// <summary>
    /// Refresh runs every fixed step, so the status text is rebuilt continuously while the cell is
    /// active.
    /// </summary>
    private void FixedUpdate()
    {
        Refresh();
    }

    /// <summary>
    /// Opens the patient's details, moves the camera over the patient and updates the UI state; a
    /// null patient does nothing.
    /// </summary>
    public void ListItemClicked()
    {
        if (Patient == null)
        {
            return;
        }

        if (Patient.CurrentPatientState == Patient.PatientState.AwaitingAdmission)
        {
            GameController.Instance.DetailsTapped(Patient);
        }
        else
        {
            GameController.Instance.DetailsTapped(Patient);
        }
        CameraManager.Instance.AnimateCameraOverTarget(Patient.Position);
        UIController.Instance.UpdateUIState();
    }
}
