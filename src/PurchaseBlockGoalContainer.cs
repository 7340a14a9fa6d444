/*
 * Saves and restores a purchase-block quest goal using only the shared base values, which the
 * inherited InitGoal writes into the goal that CreateGoal makes.
 */
using Newtonsoft.Json;

public class PurchaseBlockGoalContainer : QuestGoalContainer
{
    [JsonConstructor]
    public PurchaseBlockGoalContainer()
    { }

    public PurchaseBlockGoalContainer(PurchaseBlockQuestGoal goal)
        : base(goal)
    {
        if (goal == null)
            return;
    }

    public override QuestGoal CreateGoal()
    {
        PurchaseBlockQuestGoal result = new PurchaseBlockQuestGoal();
        InitGoal(result);

        return result;
    }
}
