// Kinds of premium sales.
public enum PremiumSaleType
{
    General
}
