// Quality levels of the toilet need a reputation level expects, lowest first.
public enum ToiletNeedQuality
{
    None,
    Toilet
}
