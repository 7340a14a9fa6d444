/*
 * Builds the main general tasks chain as a new list on each call. Every entry comes from
 * QuestDefinition.Make with a key prefix, one goal, then exp, coins and an optional reputation
 * reward. List order is the order the quests come in. Rewards run from 15 exp and 150 coins at the
 * start to 300 exp and 1600 coins at the end.
 */
using System.Collections.Generic;

// The main general task chain. Quests 6 and 8 are room quests: completing 6 starts the treatment and
// production side chains (and the ambulance tutorial), completing 8 starts the props side chain.
public static class QuestChainsDefMain
{
    public static List<QuestDefinition> GetMainGeneralTasksChain()
    {
        // ReputationGoalDefinition(20) is not a delta goal, so it asks for a total of 20
        // reputation. CurePatientGoalDefinition(3, true) instead counts three cures from the
        // quest's start. Both reputation quests omit the last argument, so Make gives them a
        // reputation reward of 0.
        return new List<QuestDefinition>
        {
            QuestDefinition.Make("QUEST_DEF_PLACEBENCH_MAINQUEST", new PlacePropGoalDefinition(PropType.WaitingBench, -1, 1), 15, 150, 1),
            QuestDefinition.Make("QUEST_DEF_CUREPATIENTS_MAINQUEST", new CurePatientGoalDefinition(3, true), 25, 200, 1),
            QuestDefinition.Make("QUEST_DEF_BUILDORL_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.ORL), 40, 300, 2),
            QuestDefinition.Make("QUEST_DEF_PLACEPLANTS_MAINQUEST", new PlacePropGoalDefinition(PropType.Plant, -1, 2), 40, 250, 1),
            QuestDefinition.Make("QUEST_DEF_BUILDPULMO_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.Pulmo), 60, 400, 3),
            QuestDefinition.Make("QUEST_DEF_REPUTATION_MAINQUEST", new ReputationGoalDefinition(20), 60, 400),
            QuestDefinition.Make("QUEST_DEF_BUILDLAB_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.Lab), 80, 500, 3),
            QuestDefinition.Make("QUEST_DEF_EXPAND_MAINQUEST", new PurchaseBlockGoalDefinition(1), 80, 500, 2),
            QuestDefinition.Make("QUEST_DEF_BUILDTOILET_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.Toilet), 100, 600, 4),
            QuestDefinition.Make("QUEST_DEF_BUILDXRAY_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.XRay), 120, 700, 4),
            QuestDefinition.Make("QUEST_DEF_UPGRADEROOM_MAINQUEST", new UpgradeRoomGoalDefinition(1), 120, 700, 3),
            QuestDefinition.Make("QUEST_DEF_BUILDCAFE_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.Cafe), 150, 800, 5),
            QuestDefinition.Make("QUEST_DEF_BUILDCARDIO_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.Cardiologist), 150, 900, 5),
            QuestDefinition.Make("QUEST_DEF_BUILDSTAFFROOM_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.StaffRoom), 180, 1000, 5),
            QuestDefinition.Make("QUEST_DEF_REPUTATION2_MAINQUEST", new ReputationGoalDefinition(150), 200, 1100),
            QuestDefinition.Make("QUEST_DEF_BUILDPSYCHO_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.Psychologist), 220, 1200, 6),
            QuestDefinition.Make("QUEST_DEF_BUILDGASTRO_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.Gastro), 250, 1400, 6),
            QuestDefinition.Make("QUEST_DEF_BUILDULTRASOUND_MAINQUEST", new PlaceRoomGoalDefinition(RoomType.Ultrasound), 300, 1600, 8)
        };
    }
}
