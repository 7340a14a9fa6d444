/*
 * Refresh first lets the base item redraw, then fills the illness name and two bars with health
 * and happiness as fractions of their maximums, skipping each widget left unassigned.
 */
using TMPro;
using UnityEngine.UI;

/// <summary>
/// A patient list item that also shows the patient's illness, health and happiness.
/// </summary>
public class PatientDetailedListItem : PatientListItem
{
    public TextMeshProUGUI IllnessName;
    public Image HealthBarFill;
    public Image HappinessBarFill;

    public override void Refresh()
    {
        base.Refresh();

        if (Patient == null)
        {
            return;
        }

        if (IllnessName != null)
        {
            IllnessName.text = Patient.Illness.Name;
        }

        // A maximum of zero or less leaves the bar as it was instead of dividing by it; health 30
        // of 120 fills a quarter.
        if (HealthBarFill != null && Patient.MaxHealth > 0f)
        {
            HealthBarFill.fillAmount = Patient.Health / Patient.MaxHealth;
        }

        if (HappinessBarFill != null && Patient.MaxHappiness > 0f)
        {
            HappinessBarFill.fillAmount = Patient.Happiness / Patient.MaxHappiness;
        }
    }
}
