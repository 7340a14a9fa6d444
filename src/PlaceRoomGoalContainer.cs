using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for goal that places a specific room in the hospital.
/// </summary>
public class PlaceRoomGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The type of room to place.
    /// </summary>
    [JsonProperty("room_type")]
    public RoomType RoomType;

    /// <summary>
    /// Constructors.
    /// </summary>
    #region Constructors
    [JsonConstructor]
    public PlaceRoomGoalContainer()
    { }

    public PlaceRoomGoalContainer(PlaceRoomQuestGoal goal)
        : base(goal)
    {
        if (goal == null)
            return;

        RoomType = goal.RoomType;
    }

    public override QuestGoal CreateGoal()
    {
        PlaceRoomQuestGoal result = new PlaceRoomQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        PlaceRoomQuestGoal result = goal as PlaceRoomQuestGoal;
        if (result == null)
            return;

        result.RoomType = RoomType;
    }
    #endregion //Constructors
}
