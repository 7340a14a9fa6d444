/// <summary>
/// Info panel of a selected VIP patient: the patient info plus the VIP score and the rewards it
/// earns so far.
/// </summary>
public class VipPatientInfoController : PatientInfoController
{
    public VipPatientScorePanel VipPatientScore;
    public VipPatientRewardsPanel VipPatientRewards;

    protected override void RefreshStatus()
    {
        base.RefreshStatus();

        if (VipPatientScore != null)
        {
            VipPatientScore.Refresh(CurrentPatient);
        }

        if (VipPatientRewards != null)
        {
            VipPatientRewards.Refresh(CurrentPatient.VipData);
        }
    }
}
