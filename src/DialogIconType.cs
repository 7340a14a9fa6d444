// Advisor portraits a dialog can show, as indexes into GenericAdvisorDialog's portraits.
public static class DialogIconType
{
    public const int City = GenericAdvisorDialog.PrNeutral;
}
