using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for a goal that sends a warehouse item packge.
/// </summary>
public class SendItemPackageGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The target item to be built for the goal.
    /// </summary>
    [JsonProperty("target_item")]
    public WarehouseItemType TargetItem;

    /// <summary>
    /// Constructors.
    /// </summary>
    #region Constructors
    [JsonConstructor]
    public SendItemPackageGoalContainer()
    { }

    public SendItemPackageGoalContainer(SendItemPackageQuestGoal goal)
        : base(goal)
    {
        if (goal == null)
            return;

        TargetItem = goal.TargetItem;
    }

    public override QuestGoal CreateGoal()
    {
        SendItemPackageQuestGoal result = new SendItemPackageQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        SendItemPackageQuestGoal result = goal as SendItemPackageQuestGoal;
        if (result == null)
            return;

        result.TargetItem = TargetItem;
    }
    #endregion //Constructors
}
