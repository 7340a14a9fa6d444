using System.Collections.Generic;

// The fixed definition of one quest of a chain: its goals, title/description keys and rewards.
// QuestIndex and ChainType are set by the QuestChain that holds it.
public class QuestDefinition
{
    public List<QuestGoalDefinition> QuestGoals;
    public string NameKey;
    public string DescKey;
    public int QuestIndex;
    public QuestChainType ChainType;
    public RewardItem QuestRewards;

    public QuestDefinition(List<QuestGoalDefinition> questGoals, string nameKey, string descKey, RewardItem questRewards = null)
    {
        QuestGoals = questGoals ?? new List<QuestGoalDefinition>();
        NameKey = nameKey;
        DescKey = descKey;
        QuestRewards = questRewards;
    }

    // A one-goal quest whose keys are keyPrefix + "_NAME" / "_DESC", rewarding exp, coins and reputation.
    public static QuestDefinition Make(string keyPrefix, QuestGoalDefinition goal, int exp, int money, int reputation = 0)
    {
        return new QuestDefinition(new List<QuestGoalDefinition> { goal }, keyPrefix + "_NAME", keyPrefix + "_DESC",
            new RewardItem(exp, money, 0, reputation));
    }
}
