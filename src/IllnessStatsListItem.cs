/*
 * Shows one illness's admitted, cured and died counts and its success rate in a statistics row.
 * Refresh sets the name, then fetches stats from PlayerStatsManager. When none are available, it
 * stops before touching the count labels. Each label update fetches the stats again, relying on
 * that earlier non-null check.
 */
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;

public class IllnessStatsListItem : EnhancedScrollerCellView
{
    public TextMeshProUGUI IllnessNameText;


    public TextMeshProUGUI AdmittedText;
    public TextMeshProUGUI CuredText;
    public TextMeshProUGUI DiedText;
    public TextMeshProUGUI SuccessRate;

    private IllnessListData data;

    public IllnessStatsListItem()
    {

    }

    private void RefreshIllnessName()
    {
        if (data == null)
        {
            return;
        }

        if (IllnessNameText != null)
        {
            IllnessNameText.text = IllnessManager.GetIllnessByType(data.IllnessType).Name;
        }
    }

    /// <summary>
    /// With null data or uninitialized player stats, only the name step runs, so the count labels
    /// keep whatever they showed before.
    /// </summary>
    public void Refresh(IllnessListData data)
    {
        this.data = data;

        RefreshIllnessName();

        ToggleVisibility();
        IllnessStats stats = GetStats();

        if (stats == null)
        {
            return;
        }

        RefreshAdmittedText();
        RefreshCuredText();
        RefreshDiedText();
        RefreshSuccessPercentageText();
    }

    private void RefreshAdmittedText()
    {
        if (AdmittedText != null)
        {
            IllnessStats stats = GetStats();
            AdmittedText.text = stats.GetTotalAdmittedNotPresent().ToString();
        }
    }

    private void RefreshCuredText()
    {
        if (CuredText != null)
        {
            IllnessStats stats = GetStats();
            CuredText.text = stats.PatientsCured.ToString();
        }
    }

    private void RefreshDiedText()
    {
        if (DiedText != null)
        {
            IllnessStats stats = GetStats();
            DiedText.text = stats.PatientsDied.ToString();
        }
    }

    /// <summary>
    /// A NaN rate shows "N/A" and, since every comparison with NaN is false, stays red. Otherwise
    /// 0.8 or above is green, 0.45 or above is white, 0.2 or above is yellow, and anything below is
    /// red. For example, 0.5 shows as fifty percent in white.
    /// </summary>
    private void RefreshSuccessPercentageText()
    {
        if (SuccessRate != null)
        {
            string rateText;
            IllnessStats stats = GetStats();
            float successRate = stats.GetSuccessRate();

            if (float.IsNaN(successRate))
            {
                rateText = "N/A";
            }
            else
            {
                rateText = successRate.ToString("P0");
            }

            string color = Constants.HexColorRed;

            if (successRate >= 0.8f)
            {
                color = Constants.HexColorGreen;
            }
            else if (successRate >= 0.45f)
            {
                color = Constants.HexColorWhite;
            }
            else if (successRate >= 0.2f)
            {
                color = Constants.HexColorYellow;
            }

            SuccessRate.text = UIUtil.GetColoredText(color, rateText);
        }
    }

    /// <summary>
    /// Returns null until PlayerStatsManager is initialized, which lets rows draw before stats
    /// load.
    /// </summary>
    public IllnessStats GetStats()
    {
        if (data == null)
        {
            return null;
        }

        if (!PlayerStatsManager.Initialized)
        {
            return null;
        }

        return PlayerStatsManager.GetIllnessStats(data.IllnessType);
    }

    public void ToggleVisibility()
    {
    }
}
