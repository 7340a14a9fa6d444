// Advisor portraits for the system dialogs, as indexes into GenericAdvisorDialog's portraits.
public static class AdvisorDialogSprites
{
    public const int Warning = GenericAdvisorDialog.HandyNeutral;
    public const int UpdatePanel = GenericAdvisorDialog.PrHappy;
    public const int LogoutPanel = GenericAdvisorDialog.DoctorNeutral;
}
