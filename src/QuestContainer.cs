/*
 * Saves a quest as its chain type and index, optionally with each goal's start, current and target
 * values, and rebuilds a Quest from that data. The constructors fill ChainDef as [chain, index];
 * with saveExtra they also add one NewQuestGoalContainer per goal, in goal order.
 * CreateQuestFromContainer parses ChainDef, looks up the chain's quest definition and builds a new
 * Quest. It then passes the quest to InitQuest, which initializes it and writes the saved goal
 * values onto its goals by position.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// This class contains the data to download/upload for a quest.
/// </summary>
public class QuestContainer : DataContainer
{
    /// <summary>
    /// The chain and index of the quest. This defines the quest.
    /// </summary>
    [JsonProperty("q_def")]
    public object[] ChainDef;

    /// <summary>
    /// The new containers for quest goals.
    /// </summary>
    [JsonProperty("goals", NullValueHandling = NullValueHandling.Ignore)]
    public List<NewQuestGoalContainer> NewGoalContainers;

    #region Constructors
    [JsonConstructor]
    public QuestContainer()
    { }

    public QuestContainer(QuestChainType chain, int index)
    {
        ChainDef = new object[2];
        ChainDef[0] = chain;
        ChainDef[1] = index;
    }

    public QuestContainer(Quest quest, bool saveExtra)
    {
        if (quest == null)
            return;

        ChainDef = new object[2];
        ChainDef[0] = quest.ChainType;
        ChainDef[1] = quest.ChainIndex;

        // Without saveExtra, NewGoalContainers stays null and is left out of the JSON, so a
        // rebuilt quest keeps its fresh goal values.
        if (saveExtra)
        {
            NewGoalContainers = new List<NewQuestGoalContainer>();

            for (int i = 0; i < quest.QuestGoals.Count; i++)
            {
                NewGoalContainers.Add(new NewQuestGoalContainer(quest.QuestGoals[i]));
            }
        }
    }

    /// <summary>
    /// Creates the Quest object from the container data.
    /// </summary>
    public Quest CreateQuestFromContainer()
    {
        if (ChainDef == null || ChainDef.Length < 2)
            return null;

        Quest collectedQuest = null;

        try
        {
            var chainObject = ChainDef[0];
            // After JSON deserialization these elements are generic JSON values rather than the
            // original enum and int, so both are parsed back from their text.
            var chainType = EnumUtil.ParseEnum<QuestChainType>(chainObject.ToString());
            int chainIndex;
            // If parsing fails, chainIndex is left at 0.
            int.TryParse(ChainDef[1].ToString(), out chainIndex);

            QuestChain chain = QuestChain.GetQuestChain(chainType);            

            if (chain != null)
            {
                QuestDefinition questDef = chain.GetQuestDefinition(chainIndex);
                collectedQuest = new Quest(questDef);

                if (collectedQuest != null)
                    InitQuest(collectedQuest);
            }
        }
        catch (Exception ex)
        {
            // Any exception during lookup or initialization is logged and the method returns null
            // instead of a partly built quest.
            CrashManager.LogException("HospitalLoading", ex.Message);
            collectedQuest = null;
        }

        return collectedQuest;
    }
    #endregion //Constructors

    /// <summary>
    /// Sets the quest properties according to this container's data.
    /// </summary>
    protected virtual void InitQuest(Quest quest)
    {
        if (quest == null)
            return;

        quest.Init();

        // Init and the daily setup run before the saved goal values are applied, so those values
        // overwrite whatever defaults the setup gave.
        if (QuestChainCategory.GetQuestChainCategory(quest.ChainType) == QuestChainCategoryType.Daily)
            quest.InitForDaily();

        //Set goal properties.
        if (NewGoalContainers != null)
        {
            // Containers and goals are paired by index, and extras on either side are skipped; for
            // example, 3 containers and 2 goals apply 2.
            for (int i = 0; i < NewGoalContainers.Count && i < quest.QuestGoals.Count; i++)
            {
                var questGoalContainer = NewGoalContainers[i];
                QuestGoal goal = quest.QuestGoals[i];

                questGoalContainer.InitQuestGoal(goal);
            }
        }
    }
}
