using System;
using System.Collections.Generic;

// Defines a special condition which will result in the associated quest chain being started.
public class QuestTrigger
{
    // All previously triggered triggers.
    public static HashSet<QuestChainType> CompletedQuestTriggers = new HashSet<QuestChainType>();
    public static List<QuestTrigger> DefinedTriggers;

    // Trigger for starting the apply booster tutorial chain after completing the sixth quest of the main chain.
    public static QuestTrigger applyBoosterTutTrigger;
    // Trigger for starting the second tutorial chain after unlocking the ambulance.
    public static QuestTrigger ambulanceTutTrigger;
    // Trigger for starting the helicopter tutorial chain after unlocking the helicopter.
    public static QuestTrigger vipTutTrigger;
    // Trigger for starting the research tutorial chain after reaching level 12.
    public static QuestTrigger researchTutTrigger;
    // Trigger for starting a side chain of treatment quests once quest 6 of the main chain has been completed.
    public static QuestTrigger treatmentSideChainTrigger;
    // Trigger for starting a side chain of cure production quests once quest 6 of the main chain has been completed.
    public static QuestTrigger productionSideChainTrigger;
    // Trigger for starting a side chain of properties quests once quest 8 of the main chain has been completed.
    public static QuestTrigger propsSideChainTrigger;

    // Which quest chain will get started once the trigger has been activated.
    private QuestChainType questChain;
    // Function which will be invoked to check whether or not the triggers is activated.
    private Func<bool> triggerCondition;

    public QuestTrigger(QuestChainType questChain, Func<bool> triggerCondition)
    {
        this.questChain = questChain;
        this.triggerCondition = triggerCondition;
    }

    static QuestTrigger()
    {
        applyBoosterTutTrigger = new QuestTrigger(
            QuestChainType.TutorialApplyBooster,
            () => {return CheckQuestComplete(QuestChainType.GeneralMain, 6);});

        ambulanceTutTrigger = new QuestTrigger(
            QuestChainType.TutorialAmbulance,
            () => {return PlayerProfile.CurrentPlayer.Level >= HossimSettings.AmbulanceUnlockLevel;});

        vipTutTrigger = new QuestTrigger(
            QuestChainType.TutorialVip,
            () => {return PlayerProfile.CurrentPlayer.Level >= HossimSettings.HelicopterUnlockLevel;});

        researchTutTrigger = new QuestTrigger(
            QuestChainType.TutorialResearch,
            () => {return PlayerProfile.CurrentPlayer.Level >= 12;});

        treatmentSideChainTrigger = new QuestTrigger(
            QuestChainType.GeneralTreatPatients,
            () => {return CheckQuestComplete(QuestChainType.GeneralMain, 6);});
        
        productionSideChainTrigger = new QuestTrigger(
            QuestChainType.GeneralProduceCures,
            () => {return CheckQuestComplete(QuestChainType.GeneralMain, 6);});

        propsSideChainTrigger = new QuestTrigger(
            QuestChainType.GeneralProps,
            () => {return CheckQuestComplete(QuestChainType.GeneralMain, 8);});

        DefinedTriggers = new List<QuestTrigger>();
        DefinedTriggers.Add(applyBoosterTutTrigger);
        DefinedTriggers.Add(ambulanceTutTrigger);
        DefinedTriggers.Add(vipTutTrigger);
        DefinedTriggers.Add(researchTutTrigger);
        DefinedTriggers.Add(productionSideChainTrigger);
        DefinedTriggers.Add(treatmentSideChainTrigger);
        DefinedTriggers.Add(propsSideChainTrigger);
    }

    private static bool CheckQuestComplete(QuestChainType chain, int index)
    {
        var completedQuests = QuestManager.GetCompletedQuests(chain);
        if (completedQuests != null)
        {
            for (int i = 0; i < completedQuests.Count; i++)
            {
                if (completedQuests[i].ChainIndex >= index)
                {
                    // The quest is completed and this takes care of questline-skips.
                    return true;
                }
            }
        }
        return false;
    }

    public static void CheckQuestTriggers()
    {
        if (GameStateManager.IsLoadingSavingHospital || !SceneController.IsCurrentSceneGame())
        {
            return;
        }

        for (int i = 0; i < DefinedTriggers.Count; i++)
        {
            if (DefinedTriggers[i] != null && DefinedTriggers[i].ShouldStart())
            {
                DefinedTriggers[i].StartTrigger();
            }
        }
    }

    private void StartTrigger()
    {
        CompletedQuestTriggers.Add(questChain);

        var chainDef = QuestChain.GetQuestChain(questChain);
        if (chainDef == null)
        {
            return;
        }
        
        // Starts the first quest in the associated quest chain.
        var questDef = chainDef.GetQuestDefinition(0);
        if (questDef == null)
        {
            return;
        }

        var newQuest = new Quest(questDef);
        // Second layer triggers ("ambulance", "helicopter") overwrite the tutorial quest.
        QuestManager.AddActiveQuest(newQuest, true);
    }

    public bool ShouldStart()
    {
        if (CompletedQuestTriggers.Contains(questChain))
        {
            return false;
        }

        if (triggerCondition != null)
        {
            return triggerCondition();
        }

        return false;
    }
}
