/*
 * Returns a new list of nine prop placement quests on each call, made with QuestDefinition.Make.
 * Each PlacePropGoalDefinition gets a prop type, a second argument and a count. The vending
 * machine quests pass a PropDefinition drinks, coffee or snacks constant as the second argument,
 * the large plants quest passes 1, and the rest pass -1.
 */
using System.Collections.Generic;

// The props side chain, started after main quest 8; targets count the props placed in the hospital.
public static class QuestChainsDefSideProps
{
    public static List<QuestDefinition> GetPlacePropsQuestChain()
    {
        // The bench target goes from 3 to 6. Rewards climb from 40 exp and 300 coins to 200 exp
        // and 1500 coins at the end.
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_PLACEBENCHES_SIDEQUEST", new PlacePropGoalDefinition(PropType.WaitingBench, -1, 3), 40, 300, 1),
            QuestDefinition.Make("QUEST_DEF_PLACEPLANTS_SIDEQUEST", new PlacePropGoalDefinition(PropType.Plant, -1, 3), 40, 300, 1),
            QuestDefinition.Make("QUEST_DEF_PLACEDRINKS_SIDEQUEST", new PlacePropGoalDefinition(PropType.VendingMachine, PropDefinition.VendingMachineDrinks, 1), 60, 400, 2),
            QuestDefinition.Make("QUEST_DEF_PLACEBIN_SIDEQUEST", new PlacePropGoalDefinition(PropType.Bin, -1, 1), 60, 400, 2),
            QuestDefinition.Make("QUEST_DEF_PLACELARGEPLANTS_SIDEQUEST", new PlacePropGoalDefinition(PropType.Plant, 1, 2), 80, 500, 2),
            QuestDefinition.Make("QUEST_DEF_PLACECOFFEE_SIDEQUEST", new PlacePropGoalDefinition(PropType.VendingMachine, PropDefinition.VendingMachineCoffee, 1), 100, 700, 3),
            QuestDefinition.Make("QUEST_DEF_PLACEBENCHES2_SIDEQUEST", new PlacePropGoalDefinition(PropType.WaitingBench, -1, 6), 100, 700, 3),
            QuestDefinition.Make("QUEST_DEF_PLACESTATUE_SIDEQUEST", new PlacePropGoalDefinition(PropType.Statue, -1, 1), 150, 1000, 4),
            QuestDefinition.Make("QUEST_DEF_PLACESNACKS_SIDEQUEST", new PlacePropGoalDefinition(PropType.VendingMachine, PropDefinition.VendingMachineSnacks, 1), 200, 1500, 5)
        };
    }
}
