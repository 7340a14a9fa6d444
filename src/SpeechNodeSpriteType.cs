// Advisor portraits by mood, as indexes into GenericAdvisorDialog's portraits.
public static class SpeechNodeSpriteType
{
    public const int Happy = GenericAdvisorDialog.PrHappy;
}
