/// <summary>
/// What was generated for a daily quest: the index of its daily quest type, and whether it still counts
/// for the crafted reward.
/// </summary>
public class GeneratedDailyQuestData
{
    public int DailyQuestTypeIndex;
    public bool HasCraftedReward;
}
