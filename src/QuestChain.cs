/*
 * Builds, once per run, a registry that maps each QuestChainType to a QuestChain. Each chain holds
 * its quest definitions in play order, and the registry serves lookups of chains and of single
 * definitions by position. The static constructor fills DefinedChains from the tutorial, general,
 * daily and achievement sources before any static member is used. The instance constructor stamps
 * every definition with its position and chain type. Daily chains are created with the unordered
 * flag and the rest keep the default; lookups return null instead of throwing for unknown types or
 * positions.
 */
using System.Collections.Generic;

public class QuestChain
{
    /// <summary>
    /// Definitions in play order. The constructor never leaves this null, but the field is public
    /// and can be reassigned later.
    /// </summary>
    public List<QuestDefinition> QuestsDefs;
    public QuestChainType ChainType;

    /// <summary>
    /// Shared registry filled by the static constructor. GetQuestChain hands out these same
    /// instances, so any change made to a chain here is seen by every caller.
    /// </summary>
    public static Dictionary<QuestChainType, QuestChain> DefinedChains;
    
    /// <summary>
    /// Set only by the constructor: true for the three daily chains built below and false for all
    /// the others.
    /// </summary>
    public bool IsUnordered { get; private set; }

    public QuestChain(QuestChainType type, List<QuestDefinition> quests, bool isUnordered = false)
    {
        ChainType = type;
        QuestsDefs = quests;
        IsUnordered = isUnordered;

        // A null list becomes an empty chain, so GetLength returns 0 and GetQuestDefinition
        // returns null for any index instead of failing.
        if (QuestsDefs == null)
        {
            QuestsDefs = new List<QuestDefinition>();
        }

        // Writes the position and chain type into each definition object. The definitions are
        // changed in place, so a definition object placed in two chains would keep the values of
        // whichever chain was built last.
        for (int i = 0; i < QuestsDefs.Count; i++)
        {
            QuestsDefs[i].QuestIndex = i;
            QuestsDefs[i].ChainType = ChainType;
        }
    }

    #region Defined Quests Chains
    
    /// <summary>
    /// Runs once, before the first access to any static member of QuestChain, and builds every
    /// chain eagerly. The collection initializer calls Add, so a repeated key would throw and leave
    /// the type unusable. Each key here appears once and matches the chain type passed to its
    /// constructor.
    /// </summary>
    static QuestChain()
    {
        DefinedChains = new Dictionary<QuestChainType, QuestChain>
        {
            //tutorial chains
            {QuestChainType.TutorialStart, new QuestChain(QuestChainType.TutorialStart, QuestChainsDefTutorial.GetTutorialStartChainQuests())},
            {QuestChainType.TutorialApplyBooster, new QuestChain(QuestChainType.TutorialApplyBooster, QuestChainsDefTutorial.GetTutorialApplyBoosterChainQuests())},
            {QuestChainType.TutorialAmbulance, new QuestChain(QuestChainType.TutorialAmbulance, QuestChainsDefTutorial.GetTutorialAmbulanceChainQuests())},
            {QuestChainType.TutorialVip, new QuestChain(QuestChainType.TutorialVip, QuestChainsDefTutorial.GetVIPTutorialChainQuests())},
            {QuestChainType.TutorialResearch, new QuestChain(QuestChainType.TutorialResearch, QuestChainsDefTutorial.GetTutorialResearchChainQuests())},

            //generic quest chains
            {QuestChainType.GeneralMain, new QuestChain(QuestChainType.GeneralMain, QuestChainsDefMain.GetMainGeneralTasksChain())},
            {QuestChainType.GeneralTreatPatients, new QuestChain(QuestChainType.GeneralTreatPatients, QuestChainsDefSidePatients.GetTreatPatientsQuestChain())},
            {QuestChainType.GeneralProps, new QuestChain(QuestChainType.GeneralProps, QuestChainsDefSideProps.GetPlacePropsQuestChain())},
            {QuestChainType.GeneralProduceCures, new QuestChain(QuestChainType.GeneralProduceCures, QuestChainsDefSideProduction.GetProduceCuresQuestChain())},

            //Daily quest chains
            {QuestChainType.DailyCurePatients, new QuestChain(QuestChainType.DailyCurePatients, GetDailyCurePatientsQuests(), true)},
            {QuestChainType.DailyIncreaseRep, new QuestChain(QuestChainType.DailyIncreaseRep, GetDailyIncreaseRepQuests(), true)},
            {QuestChainType.DailyGiveItems, new QuestChain(QuestChainType.DailyGiveItems, GetDailyGiveItemsQuests(), true)},

            //Achievement quests
            {QuestChainType.AchievementCurePatients, new QuestChain(QuestChainType.AchievementCurePatients, GetGoogleAchievementQuests(AchievementType.CurePatients))},
            {QuestChainType.AchievementCureSpecialRequestPatients, new QuestChain(QuestChainType.AchievementCureSpecialRequestPatients, GetGoogleAchievementQuests(AchievementType.CureSpecialRequestPatients))},
            {QuestChainType.AchievementCureVipPatients, new QuestChain(QuestChainType.AchievementCureVipPatients, GetGoogleAchievementQuests(AchievementType.CureVipPatients))},
            {QuestChainType.AchievementDiagnosePatients, new QuestChain(QuestChainType.AchievementDiagnosePatients, GetGoogleAchievementQuests(AchievementType.DiagnosePatients))},
            {QuestChainType.AchievementBuildGPs, new QuestChain(QuestChainType.AchievementBuildGPs, GetGoogleAchievementQuests(AchievementType.BuildGPs))},
            {QuestChainType.AchievementBuildLabs, new QuestChain(QuestChainType.AchievementBuildLabs, GetGoogleAchievementQuests(AchievementType.BuildLabs))},
            {QuestChainType.AchievementPlaceBenches, new QuestChain(QuestChainType.AchievementPlaceBenches, GetGoogleAchievementQuests(AchievementType.PlaceBenches))},
            {QuestChainType.AchievementVendingMachineCoins, new QuestChain(QuestChainType.AchievementVendingMachineCoins, GetGoogleAchievementQuests(AchievementType.VendingMachineCoins))},
            {QuestChainType.AchievementExpandHospital, new QuestChain(QuestChainType.AchievementExpandHospital, GetGoogleAchievementQuests(AchievementType.ExpandHospital))},
            {QuestChainType.AchievementOpenBox, new QuestChain(QuestChainType.AchievementOpenBox, GetGoogleAchievementQuests(AchievementType.OpenBox))},
            {QuestChainType.AchievementHireStaff, new QuestChain(QuestChainType.AchievementHireStaff, GetGoogleAchievementQuests(AchievementType.HireStaff))},
            {QuestChainType.AchievementEquipRooms, new QuestChain(QuestChainType.AchievementEquipRooms, GetGoogleAchievementQuests(AchievementType.EquipRooms))},
            {QuestChainType.AchievementEquipStaff, new QuestChain(QuestChainType.AchievementEquipStaff, GetGoogleAchievementQuests(AchievementType.EquipStaff))},
        };
    }

    /// <summary>
    /// Three cure-patient steps with targets 10, 30 and 60. Each carries a RewardItem of zeros with
    /// GiftBoxType.NONE.
    /// </summary>
    static List<QuestDefinition> GetDailyCurePatientsQuests()
    {
        List<QuestDefinition> quests = new List<QuestDefinition>();
        QuestDefinition curePatientsQuest = new QuestDefinition(new List<QuestGoalDefinition>(){
            new CurePatientGoalDefinition(10, true)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        curePatientsQuest.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(curePatientsQuest);
        
        QuestDefinition curePatientsQuest2 = new QuestDefinition(new List<QuestGoalDefinition>(){
            new CurePatientGoalDefinition(30, true)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        curePatientsQuest2.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(curePatientsQuest2);
        
        QuestDefinition curePatientsQuest3 = new QuestDefinition(new List<QuestGoalDefinition>(){
            new CurePatientGoalDefinition(60, true)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        curePatientsQuest3.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(curePatientsQuest3);

        return quests;
    }
    
    /// <summary>
    /// Same pattern as the cure-patient list, with reputation targets 30, 60 and 90.
    /// </summary>
    static List<QuestDefinition> GetDailyIncreaseRepQuests()
    {
        List<QuestDefinition> quests = new List<QuestDefinition>();
        QuestDefinition repQuest = new QuestDefinition(new List<QuestGoalDefinition>(){
            new ReputationGoalDefinition(30, true)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        repQuest.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(repQuest);
        
        QuestDefinition repQuest2 = new QuestDefinition(new List<QuestGoalDefinition>(){
            new ReputationGoalDefinition(60, true)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        repQuest2.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(repQuest2);
        
        QuestDefinition repQuest3 = new QuestDefinition(new List<QuestGoalDefinition>(){
            new ReputationGoalDefinition(90, true)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        repQuest3.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(repQuest3);
        
        return quests;
    }
    
    /// <summary>
    /// Same pattern with send-item targets 3, 6 and 9. The item is left as WarehouseItemType.NONE
    /// here; SendItemPackageQuestGoal picks the actual item when it is initialized.
    /// </summary>
    static List<QuestDefinition> GetDailyGiveItemsQuests()
    {
        List<QuestDefinition> quests = new List<QuestDefinition>();
        QuestDefinition giveItemsQuest = new QuestDefinition(new List<QuestGoalDefinition>(){
            new SendItemPackageGoalDefinition(WarehouseItemType.NONE, 3)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        giveItemsQuest.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(giveItemsQuest);
        
        QuestDefinition giveItemsQuest2 = new QuestDefinition(new List<QuestGoalDefinition>(){
            new SendItemPackageGoalDefinition(WarehouseItemType.NONE, 6)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        giveItemsQuest2.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(giveItemsQuest2);
        
        QuestDefinition giveItemsQuest3 = new QuestDefinition(new List<QuestGoalDefinition>(){
            new SendItemPackageGoalDefinition(WarehouseItemType.NONE, 9)
        }, "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC", "QUEST_DEF_APPLYBOOSTER_TUTQUEST_DESC");
        giveItemsQuest3.QuestRewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0);
        quests.Add(giveItemsQuest3);
        
        return quests;
    }

    /// <summary>
    /// Builds one quest for each entry in the achievement's AchievementLevels, each with the same
    /// single GoogleAchievementGoalDefinition. An unknown achievement yields an empty list, and so
    /// an empty chain.
    /// </summary>
    static List<QuestDefinition> GetGoogleAchievementQuests(AchievementType achievementType)
    {
        List<QuestDefinition> quests = new List<QuestDefinition>();

        AchievementDefinition achievementDefinition = AchievementDefinition.GetDefinition(achievementType);
        if (achievementDefinition == null)
        {
            return quests;
        }
        
        for (int i = 0; i < achievementDefinition.AchievementLevels.Length; i++)
        {
            QuestDefinition googleAchievementQuest = new QuestDefinition(new List<QuestGoalDefinition>(){
                new GoogleAchievementGoalDefinition(achievementType)
            }, "UI_PLAYERREP_NEEDS_NONE_TEXT", "UI_PLAYERREP_NEEDS_NONE_TEXT");
            // The third RewardItem value grows with the square of the level number: levels 0, 1
            // and 2 give 1, 4 and 9. Mathf.Pow returns a float, which is cast back to int.
            googleAchievementQuest.QuestRewards = new RewardItem(0, 0, (int) UnityEngine.Mathf.Pow( i + 1, 2), 0, GiftBoxType.NONE, 0);
            quests.Add(googleAchievementQuest);
        }

        return quests;
    }

    #endregion //Defined Quests Chains

    /// <summary>
    /// Bounds-checked access: for a chain of three definitions, indexes 0 to 2 return a definition,
    /// while -1 or 3 return null.
    /// </summary>
    public QuestDefinition GetQuestDefinition(int index)
    {
        if (index < 0 || index >= QuestsDefs.Count)
        {
            return null;
        }
    
        return QuestsDefs[index];
    }
    
    /// <summary>
    /// Reports 0 when the list is null, which can only happen if the public field was reassigned
    /// after construction.
    /// </summary>
    public int GetLength()
    {
        if (QuestsDefs == null)
        {
            return 0;
        }

        return QuestsDefs.Count;
    }

    /// <summary>
    /// Returns the shared instance from DefinedChains, or null for a type that was never
    /// registered.
    /// </summary>
    public static QuestChain GetQuestChain(QuestChainType type)
    {
        if (DefinedChains.ContainsKey(type))
        {
            return DefinedChains[type];
        }

        return null;
    }
}
