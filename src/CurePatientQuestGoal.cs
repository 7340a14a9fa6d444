/*
 * Progress is counted in one of two ways. Delta goals use the goal's own CurrentValue, which
 * PatientCured and PatientGivenCures raise as patients are treated. Other goals read the totals
 * kept by PlayerStatsManager: all patients cured when TargetIllness is None, otherwise that
 * illness's count. The two counting methods still raise CurrentValue on a non-delta goal, but
 * GetWatchedValue ignores it there. The title names the illness only when one is targeted.
 */
using UnityEngine;

/// <summary>
/// Cure TargetGoal patients, of TargetIllness only unless it is None. A delta goal counts the patients
/// cured (or given their cures) while the quest is active; otherwise the hospital's cure count is watched.
/// </summary>
public class CurePatientQuestGoal : QuestGoal
{
    public IllnessType TargetIllness;

    public CurePatientQuestGoal() : base()
    {
    }

    public CurePatientQuestGoal(CurePatientGoalDefinition goalDefinition) : base(goalDefinition)
    {
        // A null definition leaves TargetIllness at the enum's default value.
        if (goalDefinition == null)
        {
            return;
        }

        TargetIllness = goalDefinition.TargetIllness;
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.CurePatient; }
    }

    public void PatientCured(Patient patient)
    {
        // A patient with no illness is never counted, not even for an any-illness goal.
        if (patient == null || patient.Illness == null)
        {
            return;
        }

        if (TargetIllness == IllnessType.None || patient.Illness.IllnessType == TargetIllness)
        {
            CurrentValue++;
        }
    }

    public void PatientGivenCures()
    {
        // No illness is checked here, so being given cures counts only for goals that accept any
        // illness.
        if (TargetIllness == IllnessType.None)
        {
            CurrentValue++;
        }
    }

    public override int GetWatchedValue()
    {
        if (IsDeltaGoal)
        {
            return CurrentValue;
        }

        if (TargetIllness == IllnessType.None)
        {
            return PlayerStatsManager.GetCurrentPlayerStats().TotalPatientsCured;
        }

        IllnessStats illnessStats = PlayerStatsManager.GetIllnessStats(TargetIllness);
        // An illness with no stats recorded yet counts as zero cured.
        return illnessStats != null ? illnessStats.PatientsCured : 0;
    }

    public override string GetGoalTitle()
    {
        if (TargetIllness == IllnessType.None)
        {
            return string.Format(LocalizationManager.GetText("QUEST_GOAL_CURE_PATIENTS_TEXT"), TargetGoal);
        }

        Illness illness = IllnessManager.GetIllnessByType(TargetIllness);
        string illnessName = illness != null ? illness.Name : string.Empty;
        return string.Format(LocalizationManager.GetText("QUEST_GOAL_CURE_ILLNESS_TEXT"), TargetGoal, illnessName);
    }
}
