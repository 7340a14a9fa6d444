// What a patient can think about the hospital.
public enum ThoughtType
{
    None,
    LongQueueForMedical,
    LongQueueForFood,
    LongQueueForToilet,
    GoingToToilet,
    GoingToDrinks,
    GoingToCoffee,
    GoingToSnacks,
    GoingToCafe,
    NoBench,
    BadSeating,
    Drink,
    NoDrink,
    Toilet,
    NoToilet,
    Cafe,
    NoCafe,
    FilthyFloor,
    BinUnreachable
}
