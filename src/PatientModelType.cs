// The patient 3D models.
public enum PatientModelType
{
    /// <summary>
    /// Members take implicit values from their order, RegularMale being 0, so inserting a member
    /// above others shifts every later value.
    /// </summary>
    RegularMale,
    BlackFemale,
    WalkerGrandma,
    WheelchairGrandpa,
    AsianHipster,
    WhiteFemale,
    RichAsianFemale,
    Arab,
    AsianPsy,
    Madonna,
    Usain,
    AsianHipsterSunglasses,
    AsianSchoolgirl,
    BlackFemaleGlasses,
    WalkerGrandmaBun,
    RegularMaleBuff,
    RegularMaleHat,
    WheelchairGrandpaShortHair,
    WheelchairGrandpaGlassesHair,
    RichAsianFemaleShortHair
}
