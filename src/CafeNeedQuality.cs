// Quality levels of the cafe need a reputation level expects, lowest first.
public enum CafeNeedQuality
{
    None,
    Cafe
}
