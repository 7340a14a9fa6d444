// Quality levels of the aesthetics need a reputation level expects, lowest first.
public enum AestheticsNeedQuality
{
    None,
    Aesthetics
}
