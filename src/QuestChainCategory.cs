/*
 * Groups the registered quest chain types into categories through one static map built on first
 * use. It answers both directions of the lookup: the chain types in a category, and the category
 * of a chain type.
 */
using System;
using System.Collections.Generic;

public class QuestChainCategory
{
    /// <summary>
    /// Each chain type sits in at most one set, so the category search below does not depend on
    /// dictionary enumeration order.
    /// </summary>
    static Dictionary<QuestChainCategoryType, HashSet<QuestChainType>> questChainCategories;

    static QuestChainCategory()
    {
        questChainCategories = new Dictionary<QuestChainCategoryType, HashSet<QuestChainType>>()
        {
            { QuestChainCategoryType.GeneralTasks, new HashSet<QuestChainType>(){ QuestChainType.GeneralMain, QuestChainType.GeneralProps, QuestChainType.GeneralProduceCures, QuestChainType.GeneralTreatPatients} },
            { QuestChainCategoryType.Daily, new HashSet<QuestChainType>(){ QuestChainType.DailyCurePatients, QuestChainType.DailyIncreaseRep, QuestChainType.DailyGiveItems} },
            { QuestChainCategoryType.Tutorial, new HashSet<QuestChainType>() { QuestChainType.TutorialStart, QuestChainType.TutorialApplyBooster, QuestChainType.TutorialAmbulance, QuestChainType.TutorialVip, QuestChainType.TutorialResearch} },
            { QuestChainCategoryType.Achievements, new HashSet<QuestChainType>() {
                QuestChainType.AchievementCurePatients, 
                QuestChainType.AchievementCureSpecialRequestPatients,
                QuestChainType.AchievementCureVipPatients, 
                QuestChainType.AchievementDiagnosePatients, 
                QuestChainType.AchievementBuildGPs,
                QuestChainType.AchievementBuildLabs,
                QuestChainType.AchievementPlaceBenches,
                QuestChainType.AchievementVendingMachineCoins,
                QuestChainType.AchievementExpandHospital,
                QuestChainType.AchievementOpenBox,
                QuestChainType.AchievementHireStaff,
                QuestChainType.AchievementEquipRooms,
                QuestChainType.AchievementEquipStaff
            } }
        };
    }

    public QuestChainCategory()
    {
        
    }
    
    
    /// <summary>
    /// Returns the stored set itself, not a copy, so adding or removing entries through the result
    /// changes the map for every later caller. Unknown categories give null.
    /// </summary>
    public static HashSet<QuestChainType> GetQuestChains(QuestChainCategoryType category)
    {
        if (questChainCategories.ContainsKey(category))
        {
            return questChainCategories[category];
        }

        return null;
    }

    /// <summary>
    /// Linear scan over the categories. A chain type found in no set, such as a QuestChainType
    /// value not listed above, gives QuestChainCategoryType.None.
    /// </summary>
    public static QuestChainCategoryType GetQuestChainCategory(QuestChainType chainType)
    {
        foreach (var item in questChainCategories)
        {
            QuestChainCategoryType category = item.Key;
            HashSet<QuestChainType> chainTypes = item.Value;

            if (chainTypes.Contains(chainType))
            {
                return category;
            }
        }

        return QuestChainCategoryType.None;
    }
}
