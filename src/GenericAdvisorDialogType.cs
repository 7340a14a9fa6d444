// Advisor portraits for the generic dialog kinds, as indexes into GenericAdvisorDialog's portraits.
public static class GenericAdvisorDialogType
{
    public const int ConfirmCancel = GenericAdvisorDialog.DoctorNeutral;
}
