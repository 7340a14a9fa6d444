// The needs a patient can have while in the hospital.
public enum PatientNeedType
{
    Toilet,
    Queue,
    Drinks,
    Cafe,
    Aesthetics
}
