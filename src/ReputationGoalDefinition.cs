// Reach TargetGoal reputation, or gain TargetGoal reputation when it is a delta goal.
public class ReputationGoalDefinition : QuestGoalDefinition
{
    public ReputationGoalDefinition(int targetGoal, bool isDeltaGoal = false) : base(targetGoal, isDeltaGoal)
    {
    }
}
