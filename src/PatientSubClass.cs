// Patient kinds by class, age and gender; each has its own illnesses and model.
public enum PatientSubClass
{
    None,
    RegularMale,
    RegularFemale,
    OldMale,
    OldFemale,
    UpperMiddleMale,
    UpperMiddleFemale,
    RichMale,
    RichFemale,
    VipMale,
    VipFemale
}
