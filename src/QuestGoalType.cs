// The kinds of quest goals.
public enum QuestGoalType
{
    /// <summary>
    /// Members are numbered from 0 in this order, so inserting one shifts every later value.
    /// </summary>
    PlaceRoom,
    PlaceProp,
    CurePatient,
    Reputation,
    ReplaceDoctor,
    UpgradeRoom,
    PurchaseBlock,
    EquipItem,
    IncreaseCureRate,
    SendItemPackage,
    ResearchItem,
    DiagnosePatient,
    GoogleAchievement
}
