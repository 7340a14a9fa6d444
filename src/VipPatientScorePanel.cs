using UnityEngine;

/// <summary>
/// Shows a VIP patient's score: health, happiness and beauty scores and their total, each as a bar.
/// </summary>
public class VipPatientScorePanel : MonoBehaviour
{
    public LoaderBar HealthScoreBar;
    public LoaderBar HappinessScoreBar;
    public LoaderBar BeautyScoreBar;
    public LoaderBar TotalScoreBar;

    public void Refresh(Patient patient)
    {
        if (patient == null || patient.VipData == null)
        {
            return;
        }

        PatientVipData vipData = patient.VipData;
        RefreshBar(HealthScoreBar, vipData.GetHealthScore());
        RefreshBar(HappinessScoreBar, vipData.GetHappinessScore());
        RefreshBar(BeautyScoreBar, vipData.GetBeautyScore());
        RefreshBar(TotalScoreBar, vipData.GetTotalScore());
    }

    private static void RefreshBar(LoaderBar bar, float score)
    {
        if (bar == null)
        {
            return;
        }

        bar.ChangeBarFill(score);
        bar.ChangeText(score.ToString("P0"));
    }
}
