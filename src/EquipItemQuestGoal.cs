/// <summary>
/// Equip TargetGoal items into slots of TargetSlotType while the quest is active.
/// </summary>
public class EquipItemQuestGoal : QuestGoal
{
    public EquipmentSlotType TargetSlotType;
    /// <summary>
    /// Counts every equip into the target slot type, not distinct items. It starts at zero, and
    /// nothing here resets it.
    /// </summary>
    public int EquippedItemsCount;

    public EquipItemQuestGoal() : base()
    {
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.EquipItem; }
    }

    /// <summary>
    /// Re-equipping the same item into a matching slot counts again.
    /// </summary>
    public void ItemEquipped(EquipmentSlotType slotType)
    {
        if (slotType == TargetSlotType)
        {
            EquippedItemsCount++;
        }
    }

    public override int GetWatchedValue()
    {
        return EquippedItemsCount;
    }

    public override string GetGoalTitle()
    {
        // TargetGoal fills the format slot of the localized text.
        return string.Format(LocalizationManager.GetText("QUEST_GOAL_EQUIP_ITEMS_TEXT"), TargetGoal);
    }
}
