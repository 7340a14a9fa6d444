// Give away TargetGoal items of TargetItem from the warehouse (NONE: the goal picks the item).
public class SendItemPackageGoalDefinition : QuestGoalDefinition
{
    public WarehouseItemType TargetItem;

    public SendItemPackageGoalDefinition(WarehouseItemType targetItem, int targetGoal) : base(targetGoal, false)
    {
        TargetItem = targetItem;
    }
}
