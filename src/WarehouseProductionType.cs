// What a production component makes: warehouse items, instant boosters or timed boosters.
public enum WarehouseProductionType
{
    Regular,
    InstantBoosters,
    TimedBoosters
}
