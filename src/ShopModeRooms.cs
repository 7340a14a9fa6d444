// The room shop tabs, by tab index (the handyman tutorial opens tab 0 to buy a handyman closet).
public enum ShopModeRooms
{
    Utility,
    Treatment,
    Diagnostic
}
