// A person's gender; saved as a number, 1 being male (PersonContainer.FormName).
public enum PersonGender
{
    Female,
    Male,
    NONE
}
