// The fixed part of a quest goal; QuestGoal.CreateNewGoal builds the matching goal kind from it.
// A delta goal counts from the moment the quest starts instead of the hospital's total.
public abstract class QuestGoalDefinition
{
    public int TargetGoal;
    public bool IsDeltaGoal;

    protected QuestGoalDefinition(int targetGoal, bool isDeltaGoal)
    {
        TargetGoal = targetGoal;
        IsDeltaGoal = isDeltaGoal;
    }
}
