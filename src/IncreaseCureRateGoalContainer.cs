using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for raising cure rates for a number of patients of a specific illness.
/// </summary>
public class IncreaseCureRateGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The illness we need the cure rate raised for.
    /// </summary>
    [JsonProperty("illness")]
    public IllnessType TargetIllness;

    /// <summary>
    /// How much the cure rate needs to increase?
    /// </summary>
    [JsonProperty("gain")]
    public float TargetGain;

    [JsonConstructor]
    public IncreaseCureRateGoalContainer()
    { }

    public IncreaseCureRateGoalContainer(QuestGoal goal)
        : base(goal)
    {
        var result = goal as IncreaseCureRateQuestGoal;

        if (result == null)
            return;

        TargetIllness = result.TargetIllness;
        TargetGain = result.TargetGain;
    }

    public override QuestGoal CreateGoal()
    {
        var result = new IncreaseCureRateQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        var result = goal as IncreaseCureRateQuestGoal;
        if (result == null)
            return;

        result.TargetIllness = TargetIllness;
        result.TargetGain = TargetGain;
    }
}
