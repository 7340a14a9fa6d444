// Bring the research of ResearchType to level TargetGoal.
public class ResearchItemGoalDefinition : QuestGoalDefinition
{
    public ResearchCraftType ResearchType;

    public ResearchItemGoalDefinition(ResearchCraftType researchType, int targetLevel) : base(targetLevel, false)
    {
        ResearchType = researchType;
    }
}
