using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for a goal that replaces the doctor in a room.
/// </summary>
public class ReplaceDoctorGoalContainer : QuestGoalContainer
{
    /// <summary>
    /// The id of the room we need to replace the doctor for.
    /// </summary>
    [JsonProperty("room_id")]
    public long RoomId;

    /// <summary>
    /// The id of the doctor to replace.
    /// </summary>
    [JsonProperty("doctor_id")]
    public long DoctorId;

    [JsonConstructor]
    public ReplaceDoctorGoalContainer()
    { }

    public ReplaceDoctorGoalContainer(ReplaceDoctorQuestGoal goal)
        : base(goal)
    {
        if (goal == null)
            return;

        if (goal.Room != null)
            RoomId = goal.Room.ItemId;

        DoctorId = goal.StartDoctorId;
    }

    public override QuestGoal CreateGoal()
    {
        ReplaceDoctorQuestGoal result = new ReplaceDoctorQuestGoal();
        InitGoal(result);

        return result;
    }

    protected override void InitGoal(QuestGoal goal)
    {
        base.InitGoal(goal);

        ReplaceDoctorQuestGoal result = goal as ReplaceDoctorQuestGoal;
        if (result == null)
            return;

        Room room = RoomManager.PlacedRooms.Find(rroom => rroom != null && rroom.ItemId == RoomId);
        result.Room = room;

        result.StartDoctorId = DoctorId;
    }
}
