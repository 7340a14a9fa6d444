/*
 * A patient list cell that adds the reason a patient is blocked to the base name and portrait.
 * Pressing its button focuses the game on that patient.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BlockedPatientListItem : PatientListItem
{
    public TextMeshProUGUI StatusText;

    public void Start()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(ListItemClicked);
        }
    }

    public override void Refresh()
    {
        // Name and portrait are drawn first. The status line changes only when a blocker exists,
        // so a patient without one keeps whatever text the cell last showed.
        base.Refresh();

        if (Patient == null)
        {
            return;
        }

        if (Patient.CurrentBlocker != null)
        {
            var statusText = Patient.CurrentBlocker.GetRichReason(Patient);
            if (StatusText != null)
            {
                StatusText.text = statusText;
            }
        }
    }

    public void ListItemClicked()
    {
        if (Patient == null)
        {
            return;
        }

        // Opens the patient's details, moves the camera over the patient and then updates the UI
        // state.
        GameController.Instance.DetailsTapped(Patient);
        CameraManager.Instance.AnimateCameraOverTarget(Patient.Position);
        UIController.Instance.UpdateUIState();
    }
}
