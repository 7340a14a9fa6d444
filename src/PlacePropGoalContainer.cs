/*
 * Converts a place-prop quest goal to and from its saved form, adding the prop type to the shared
 * base values. CreateGoal builds a fresh goal, and InitGoal sets the base values before PropType.
 */
using Newtonsoft.Json;

public class PlacePropGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The type of prop to place.
    /// </summary>
    [JsonProperty("prop_type")]
    public PropType PropType;

    /// <summary>
    /// Constructors.
    /// </summary>
    #region Constructors
    [JsonConstructor]
    public PlacePropGoalContainer()
    { }

    public PlacePropGoalContainer(PlacePropQuestGoal quest)
        : base(quest)
    {
        // With no goal, PropType keeps its default value.
        if (quest == null)
            return;

        PropType = quest.PropType;
    }

    public override QuestGoal CreateGoal()
    {
        PlacePropQuestGoal result = new PlacePropQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        // A goal of another type receives only the base values.
        PlacePropQuestGoal result = goal as PlacePropQuestGoal;
        if (result == null)
            return;

        result.PropType = PropType;
    }
    #endregion //Constructors
}
