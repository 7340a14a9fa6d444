using UnityEngine;
using TMPro;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using UnityEngine.Events;

/// <summary>
/// Base scroller cell for patient entries. Init stores the patient and draws it, RefreshCellView
/// redraws it when the scroller asks, and subclasses override Refresh to add fields after calling
/// this version first.
/// </summary>
public class PatientListItem : EnhancedScrollerCellView
{
    public TextMeshProUGUI Name;
    public Image PatientPortrait;
    protected Patient Patient;

    public virtual void Init(Patient patient)
    {
        Patient = patient;
        Refresh();
    }

    public override void RefreshCellView()
    {
        base.RefreshCellView();
        Refresh();
    }

    public virtual void Refresh()
    {
        // Without a bound patient nothing is drawn.
        if (Patient == null)
        {
            return;
        }

        if (Name != null)
        {
            Name.text = Patient.GetName();
        }

        if (PatientPortrait != null)
        {
            // The portrait is picked from the patient's subclass together with the type of its
            // illness.
            Sprite patientSprite = PersonManager.GetPatientPortrait(
                Patient.PatientSubClass,
                Patient.Illness.IllnessType
            );
            PatientPortrait.sprite = patientSprite;
        }
    }
}
