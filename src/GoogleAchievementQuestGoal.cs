using UnityEngine;

/// <summary>
/// Reach the next level of an achievement: the goal watches the achievement's progress, and its target is
/// the level the achievement unlocks next when the quest becomes active.
/// </summary>
public class GoogleAchievementQuestGoal : QuestGoal
{
    public AchievementType AchievementType;

    public GoogleAchievementQuestGoal() : base()
    {
    }

    public GoogleAchievementQuestGoal(GoogleAchievementGoalDefinition goalDefinition) : base(goalDefinition)
    {
        if (goalDefinition == null)
        {
            return;
        }

        AchievementType = goalDefinition.AchievementType;
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.GoogleAchievement; }
    }

    public override void Init()
    {
        base.Init();

        AchievementsManager.Instance.CheckUnlock(AchievementType);
        TargetGoal = AchievementsManager.Instance.GetCurrentTarget(AchievementType);
    }

    public override int GetWatchedValue()
    {
        return AchievementsManager.Instance.GetProgress(AchievementType);
    }

    public override string GetGoalTitle()
    {
        string goalString = LocalizationManager.GetText("QUEST_GOAL_ACHIEVEMENT_" + AchievementType.ToString().ToUpperInvariant() + "_TEXT");
        return string.Format(goalString, TargetGoal);
    }
}
