// The kinds of people in the hospital.
public enum PersonType
{
    Patient,
    Doctor,
    Nurse,
    Handyman
}
