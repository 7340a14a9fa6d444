// The quest log tabs quest chains are grouped under.
public enum QuestChainCategoryType
{
    GeneralTasks,
    Daily,
    Tutorial,
    Achievements,
    None
}
