using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for a quest goal.
/// </summary>
public class NewQuestGoalContainer : DataContainer
{
    /// <summary>
    /// The values for the goal like the current, target value etc.
    /// </summary>
    [JsonProperty("g_values")]
    public int[] GoalData;

    /// <summary>
    /// The constructor that initializes the goal data.
    /// </summary>
    public NewQuestGoalContainer(QuestGoal goal)
    {
        if (goal == null)
            return;

        GoalData = new int[3];

        GoalData[0] = goal.Start;
        GoalData[1] = goal.CurrentValue;
        GoalData[2] = goal.TargetGoal;
    }

    /// <summary>
    /// Sets the goal's values by the goal data.
    /// </summary>
    public void InitQuestGoal(QuestGoal goal)
    {
        if (goal == null || GoalData == null || GoalData.Length < 3)
            return;

        goal.Start = GoalData[0];
        goal.CurrentValue = GoalData[1];
        goal.TargetGoal = GoalData[2];
    }
}
