/*
 * Saves and restores a reputation quest goal using only the shared base values, which the
 * inherited InitGoal writes into the goal that CreateGoal makes.
 */
using Newtonsoft.Json;

public class ReputationGoalContainer : QuestGoalContainer
{
    [JsonConstructor]
    public ReputationGoalContainer()
    { }

    public ReputationGoalContainer(ReputationQuestGoal goal) 
        : base(goal)
    {
        if (goal == null)
            return;
    }

    public override QuestGoal CreateGoal()
    {
        ReputationQuestGoal result = new ReputationQuestGoal();
        InitGoal(result);

        return result;
    }
}
