// Upgrade a room of the hospital TargetGoal levels, counted from its level when the quest starts.
public class UpgradeRoomGoalDefinition : QuestGoalDefinition
{
    public UpgradeRoomGoalDefinition(int targetGoal = 1) : base(targetGoal, true)
    {
    }
}
