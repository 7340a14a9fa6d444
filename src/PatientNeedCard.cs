using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card showing one patient need (its icon) and the quality level expected for it.
/// </summary>
public class PatientNeedCard : MonoBehaviour
{
    public Image NeedIcon;
    public TextMeshProUGUI NeedLevelText;

    public void Init(PatientNeedType need, int expectedQuality)
    {
        PatientNeedManager.PatientNeedLevel level
            = PatientNeedManager.GetNeedManagerForNeed(need).GetNeedLevelFromIntCode(expectedQuality);

        if (NeedIcon != null)
        {
            NeedIcon.sprite = PatientNeedManager.GetNeedIcon(need);
        }

        if (NeedLevelText != null)
        {
            NeedLevelText.text = level != null ? level.GetName() : string.Empty;
        }

        gameObject.SetActive(true);
    }
}
