// The prop shop tabs, by tab index.
public enum ShopModeProps
{
    Statues,
    Chairs,
    Plants,
    VendingMachines,
    Bins
}
