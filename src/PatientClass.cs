// Patient classes.
public enum PatientClass
{
    None,
    Regular,
    /// <summary>
    /// Happiness losses hit 1.25 times as hard; Rich and Vip, 1.5.
    /// </summary>
    UpperMiddleClass,
    Rich,
    Special,
    Vip
}
