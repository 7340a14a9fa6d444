/*
 * Progress is CurrentValue alone, which goes up by one with each PatientDiagnosed call. No player
 * stats are read, so only diagnoses reported through that call count.
 */
using UnityEngine;

/// <summary>
/// Diagnose TargetGoal patients correctly while the quest is active.
/// </summary>
public class DiagnosePatientQuestGoal : QuestGoal
{
    public DiagnosePatientQuestGoal() : base()
    {
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.DiagnosePatient; }
    }

    public void PatientDiagnosed()
    {
        CurrentValue++;
    }

    public override int GetWatchedValue()
    {
        return CurrentValue;
    }

    public override string GetGoalTitle()
    {
        return string.Format(LocalizationManager.GetText("QUEST_GOAL_DIAGNOSE_PATIENTS_TEXT"), TargetGoal);
    }
}
