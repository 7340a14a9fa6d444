// Quality levels of the drinks need a reputation level expects, lowest first.
public enum DrinksNeedQuality
{
    None,
    Drinks
}
