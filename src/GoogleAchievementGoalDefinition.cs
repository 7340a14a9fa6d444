// Reach the next level of AchievementType; its target comes from AchievementsManager when the goal runs.
public class GoogleAchievementGoalDefinition : QuestGoalDefinition
{
    public AchievementType AchievementType;

    public GoogleAchievementGoalDefinition(AchievementType achievementType) : base(0, false)
    {
        AchievementType = achievementType;
    }
}
