/*
 * Extends the illness row with a label showing how much the running city event adds for that
 * illness, after the base name and portrait refresh.
 */
using TMPro;
using UnityEngine;

public class CityEventIllnessListItem : IllnessListItem
{
    [SerializeField]
    private TextMeshProUGUI IllnessValueLabel;

    public override void Refresh(IllnessListData data)
    {
        base.Refresh(data);

        RefreshIllnessValue(data.IllnessType);
    }

    private void RefreshIllnessValue(IllnessType illness)
    {
        if (IllnessValueLabel != null)
        {
            // The value comes from CityEventManager.CurrentEvent, so an event must be active when
            // rows refresh; for example 3 is shown as "+3".
            int illnessValue = CityEventManager.CurrentEvent.GetIllnessValue(illness);
            IllnessValueLabel.text = "+" + illnessValue.ToString();
        }
    }
}
