// Buy TargetGoal more hospital blocks, counted from the open blocks when the quest starts.
public class PurchaseBlockGoalDefinition : QuestGoalDefinition
{
    public PurchaseBlockGoalDefinition(int targetGoal = 1) : base(targetGoal, true)
    {
    }
}
