// Have TargetGoal rooms of RoomType built.
public class PlaceRoomGoalDefinition : QuestGoalDefinition
{
    public RoomType RoomType;

    public PlaceRoomGoalDefinition(RoomType roomType, int targetGoal = 1) : base(targetGoal, false)
    {
        RoomType = roomType;
    }
}
