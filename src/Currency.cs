// What a price is paid in: coins (Regular) or diamonds (Premium); Gold, RegularMoney and Normal name coins too.
public enum Currency
{
    Regular,
    Premium,
    Gold = Regular,
    RegularMoney = Regular,
    Normal = Regular
}
