/*
 * Returns a new list of seven treat-patients quests on each call, built with QuestDefinition.Make.
 * The general cure targets rise from 10 to 25 to 50, with a five-cure cold quest and a five-cure
 * flu quest placed between them.
 */
using System.Collections.Generic;

// The treat patients side chain, started after main quest 6.
public static class QuestChainsDefSidePatients
{
    public static List<QuestDefinition> GetTreatPatientsQuestChain()
    {
        // The reputation quest needs an absolute total of 60 and gives no reputation reward,
        // because Make defaults that reward to 0.
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_CUREPATIENTS1_SIDEQUEST", new CurePatientGoalDefinition(10, true), 50, 300, 1),
            QuestDefinition.Make("QUEST_DEF_CURECOLD_SIDEQUEST", new CurePatientGoalDefinition(5, true, IllnessType.CommonCold), 60, 350, 1),
            QuestDefinition.Make("QUEST_DEF_CURERATE_SIDEQUEST", new IncreaseCureRateGoalDefinition(5f), 80, 400, 2),
            QuestDefinition.Make("QUEST_DEF_CUREFLU_SIDEQUEST", new CurePatientGoalDefinition(5, true, IllnessType.Flu), 80, 450, 2),
            QuestDefinition.Make("QUEST_DEF_CUREPATIENTS2_SIDEQUEST", new CurePatientGoalDefinition(25, true), 100, 500, 3),
            QuestDefinition.Make("QUEST_DEF_REPUTATION_SIDEQUEST", new ReputationGoalDefinition(60), 120, 600),
            QuestDefinition.Make("QUEST_DEF_CUREPATIENTS3_SIDEQUEST", new CurePatientGoalDefinition(50, true), 150, 800, 5)
        };
    }
}
