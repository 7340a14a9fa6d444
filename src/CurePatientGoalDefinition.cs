// Cure TargetGoal patients, of TargetIllness only unless it is None.
public class CurePatientGoalDefinition : QuestGoalDefinition
{
    public IllnessType TargetIllness;

    public CurePatientGoalDefinition(int targetGoal, bool isDeltaGoal = false, IllnessType targetIllness = IllnessType.None)
        : base(targetGoal, isDeltaGoal)
    {
        TargetIllness = targetIllness;
    }
}
