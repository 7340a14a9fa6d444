// Place TargetGoal props of PropType; TargetVariation -1 counts every variation.
public class PlacePropGoalDefinition : QuestGoalDefinition
{
    public PropType PropType;
    public int TargetVariation;

    public PlacePropGoalDefinition(PropType propType, int targetVariation, int targetGoal, bool isDeltaGoal = false)
        : base(targetGoal, isDeltaGoal)
    {
        PropType = propType;
        TargetVariation = targetVariation;
    }
}
