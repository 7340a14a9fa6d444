using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for curing a patient with a specific illness.
/// </summary>
public class CurePatientGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The illness the player needs to cure.
    /// </summary>
    [JsonProperty("illness")]
    public IllnessType TargetIllness;

    [JsonConstructor]
    public CurePatientGoalContainer()
    { }

    public CurePatientGoalContainer(CurePatientQuestGoal goal)
        : base(goal)
    {
        TargetIllness = goal.TargetIllness;
    }

    public override QuestGoal CreateGoal()
    {
        var result = new CurePatientQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        var subGoal = goal as CurePatientQuestGoal;
        if (subGoal == null)
            return;

        subGoal.TargetIllness = TargetIllness;
    }
}
