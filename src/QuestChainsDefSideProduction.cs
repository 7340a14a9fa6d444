/*
 * Returns a new list of nine quests on each call, made with QuestDefinition.Make. Six quests send
 * packages of basic boosters, given as an item type and a count. Two quests ask for a research
 * level through ResearchItemGoalDefinition. One quest sends two crafted booster teas and comes
 * right after the booster tea research quest.
 */
using System.Collections.Generic;

// The produce cures side chain, started after main quest 6: give away produced cures, then improve researched ones.
public static class QuestChainsDefSideProduction
{
    public static List<QuestDefinition> GetProduceCuresQuestChain()
    {
        // Both research goals target level 1 and are absolute rather than counted from the quest's
        // start, because ResearchItemGoalDefinition always passes false as its delta flag.
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_GIVETEA_SIDEQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Booster_HerbalTea, 3), 40, 200, 1),
            QuestDefinition.Make("QUEST_DEF_GIVEVITAMINS_SIDEQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Booster_Vitamins, 3), 50, 250, 1),
            QuestDefinition.Make("QUEST_DEF_GIVETEA2_SIDEQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Booster_HerbalTea, 6), 60, 300, 2),
            QuestDefinition.Make("QUEST_DEF_GIVEANTIBIOTICS_SIDEQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Booster_Antibiotics, 3), 80, 400, 2),
            QuestDefinition.Make("QUEST_DEF_GIVEVITAMINS2_SIDEQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Booster_Vitamins, 6), 80, 450, 2),
            QuestDefinition.Make("QUEST_DEF_GIVEPAINKILLERS_SIDEQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Booster_Painkillers, 3), 100, 500, 3),
            QuestDefinition.Make("QUEST_DEF_UPGRADETEA_SIDEQUEST", new ResearchItemGoalDefinition(ResearchCraftType.Research_BoosterTea, 1), 150, 800, 4),
            QuestDefinition.Make("QUEST_DEF_GIVEBOOSTERTEA_SIDEQUEST", new SendItemPackageGoalDefinition(WarehouseItemType.Craft_BoosterTea, 2), 150, 900, 4),
            QuestDefinition.Make("QUEST_DEF_UPGRADEVITAMINCOMPLEX_SIDEQUEST", new ResearchItemGoalDefinition(ResearchCraftType.Research_VitaminComplex, 1), 200, 1200, 5)
        };
    }
}
