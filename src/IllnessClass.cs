// Whether an illness is regular or special.
public enum IllnessClass
{
    Regular,
    Special
}
