// Assign a (new) staff member to the first room of targetRoomType.
public class ReplaceDoctorGoalDefinition : QuestGoalDefinition
{
    public RoomType targetRoomType;

    public ReplaceDoctorGoalDefinition(RoomType targetRoomType) : base(1, false)
    {
        this.targetRoomType = targetRoomType;
    }
}
