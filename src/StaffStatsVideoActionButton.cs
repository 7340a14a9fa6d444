/*
 * A reward-video button that raises one staff member's stats after a video completes. The target
 * is a static field set through SetTargetedStaff, so every instance shares it, and it must be set
 * before the video finishes. Handymen gain supplies and happiness, and doctors gain energy and
 * happiness, each by 20 percent of the maximum.
 */
using UnityEngine;

public class StaffStatsVideoActionButton : RewardVideoActionButton
{
    private static Staff targetedStaff;

    public float GetStatsBoost()
    {
        return 0.2f;
    }

    protected override string GetButtonLabelText()
    {
        var label = LocalizationManager.GetText("RV_STAFF_STATS_BOOST_TEXT");
        // The boost 0.2 times 100 gives 20, which the label receives twice: once next to the
        // happiness icon and once next to the energy icon.
        var str = string.Format(
            label,
            GetStatsBoost() * 100,
            UIUtil.GetInlineIcon(UIUtil.IconType.HappyFace),
            GetStatsBoost() * 100,
            UIUtil.GetInlineIcon(UIUtil.IconType.Energy)
        );
        return str;
    }

    public static void SetTargetedStaff(Staff staff)
    {
        targetedStaff = staff;
    }

    protected override void OnVideoComplete()
    {
        var staff = targetedStaff;
        if (staff == null)
        {
            Debug.LogError("Cannot increase staff member stats if no staff member is selected!");
        }
        else
        {
            // Staff of any other type gets no boost, but the analytics event is still sent.
            if (staff is Handyman)
            {
                IncreaseHandymanStats(staff as Handyman);
            }
            else if (staff is Doctor)
            {
                IncreaseDoctorStats(staff as Doctor);
            }

            AnalyticsManager.SendAlleTroRVEvent("Staff", "StaffBoost", "Stats", GetStatsBoost().ToString());
        }
    }

    private void IncreaseHandymanStats(Handyman handy)
    {
        if (handy == null)
        {
            return;
        }

        var boost = GetStatsBoost();
        // The boost adds a share of the maximum, not of the current value: with a maximum of 50
        // supplies, 10 is added. This method does no clamping.
        handy.Supplies += handy.GetMaxSupplies() * boost;
        handy.Happiness += handy.MaxHappiness * boost;
    }

    private void IncreaseDoctorStats(Doctor doctor)
    {
        if (doctor == null)
        {
            return;
        }

        var boost = GetStatsBoost();
        doctor.CurrentEnergy += doctor.GetTotalStamina() * boost;
        doctor.Happiness += doctor.MaxHappiness * boost;
    }
}
