// Raise the cure rate: overall by TargetGain points (TargetIllness None), or of TargetIllness to TargetGoal percent.
public class IncreaseCureRateGoalDefinition : QuestGoalDefinition
{
    public IllnessType TargetIllness;
    public float TargetGain;

    public IncreaseCureRateGoalDefinition(float targetGain, IllnessType targetIllness = IllnessType.None, int targetGoal = 0)
        : base(targetGoal, false)
    {
        TargetGain = targetGain;
        TargetIllness = targetIllness;
    }
}
