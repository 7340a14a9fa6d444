using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for a goal that needs to research something.
/// </summary>
public class ResearchItemGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The type of research item researched.
    /// </summary>
    [JsonProperty("research_type")]
    public ResearchCraftType ResearchType;

    /// <summary>
    /// Constructors.
    /// </summary>
    #region Constructors
    [JsonConstructor]
    public ResearchItemGoalContainer()
    { }

    public ResearchItemGoalContainer(ResearchItemQuestGoal goal)
        : base(goal)
    {
        ResearchType = goal.ResearchType;
    }

    public override QuestGoal CreateGoal()
    {
        ResearchItemQuestGoal result = new ResearchItemQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        ResearchItemQuestGoal result = goal as ResearchItemQuestGoal;
        if (result == null)
            return;

        result.ResearchType = ResearchType;
    }
    #endregion //Constructors
}
