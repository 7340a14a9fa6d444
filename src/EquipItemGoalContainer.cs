using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for equipping a set in outfits.
/// </summary>
public class EquipItemGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The equipment set to equip.
    /// </summary>
    [JsonProperty("slot_type")]
    public EquipmentSlotType SlotType;

    /// <summary>
    /// The amount equipped of this set.
    /// </summary>
    [JsonProperty("items_equipped")]
    public int EquippedItemsCount;

    [JsonConstructor]
    public EquipItemGoalContainer()
    { }

    public EquipItemGoalContainer(EquipItemQuestGoal goal)
        : base(goal)
    {
        if (goal == null)
            return;

        SlotType = goal.TargetSlotType;
        EquippedItemsCount = goal.EquippedItemsCount;
    }

    public override QuestGoal CreateGoal()
    {
        QuestGoal result = new EquipItemQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        var subGoal = goal as EquipItemQuestGoal;
        if (subGoal == null)
            return;

        subGoal.TargetSlotType = SlotType;
        subGoal.EquippedItemsCount = EquippedItemsCount;
    }
}
