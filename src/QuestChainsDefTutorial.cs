using System.Collections.Generic;

// The tutorial quest chains. TutorialStart follows the first tutorials (TutorialActionManager.QuestCompleted
// moves each one on when its quest is claimed): hire a nurse for the pharmacy (first tutorial), cure the
// first patient (track patient, claimed in the claim-rewards tutorial), build a handyman closet.
public static class QuestChainsDefTutorial
{
    public static List<QuestDefinition> GetTutorialStartChainQuests()
    {
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_HIRENURSE_TUTQUEST", new ReplaceDoctorGoalDefinition(RoomType.Pharmacy), 10, 100, 1),
            QuestDefinition.Make("QUEST_DEF_CUREFIRSTPATIENT_TUTQUEST", new CurePatientGoalDefinition(1, true), 20, 150, 1),
            QuestDefinition.Make("QUEST_DEF_HANDYMAN_TUTQUEST", new PlaceRoomGoalDefinition(RoomType.HandymanCloset), 30, 200, 2)
        };
    }

    public static List<QuestDefinition> GetTutorialApplyBoosterChainQuests()
    {
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_APPLYBOOSTER_TUTQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Booster_HerbalTea, 2), 30, 200, 1)
        };
    }

    public static List<QuestDefinition> GetTutorialAmbulanceChainQuests()
    {
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_AMBULANCE_TUTQUEST", new CurePatientGoalDefinition(5, true), 60, 400, 3)
        };
    }

    public static List<QuestDefinition> GetVIPTutorialChainQuests()
    {
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_VIP_TUTQUEST", new CurePatientGoalDefinition(1, true), 80, 500, 3)
        };
    }

    // The research tutorial researches booster tea, which puts the first tea in the warehouse.
    public static List<QuestDefinition> GetTutorialResearchChainQuests()
    {
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_RESEARCH_TUTQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Craft_BoosterTea, 1), 150, 800, 5)
        };
    }
}
