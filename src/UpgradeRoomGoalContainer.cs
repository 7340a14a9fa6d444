using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for a goal that upgrades a room.
/// </summary>
public class UpgradeRoomGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The id of the room to upgrade.
    /// </summary>
    [JsonProperty("room_id")]
    public long RoomId;

    #region Constructors
    [JsonConstructor]
    public UpgradeRoomGoalContainer()
    { }

    public UpgradeRoomGoalContainer(UpgradeRoomQuestGoal goal)
        : base(goal)
    {
        if (goal == null)
            return;

        if (goal.Room != null)
            RoomId = goal.Room.ItemId;
    }

    public override QuestGoal CreateGoal()
    {
        UpgradeRoomQuestGoal result = new UpgradeRoomQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        UpgradeRoomQuestGoal result = goal as UpgradeRoomQuestGoal;
        if (result == null)
            return;

        Room room = RoomManager.PlacedRooms.Find(rroom => rroom != null && rroom.ItemId == RoomId);
        result.Room = room;
    }
    #endregion //Constructors
}
