using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for research and crafting: the discovered recipes
/// with their levels, the two production lines and the research underway.
/// </summary>
public class CraftingContainer
{
    /// <summary>
    /// The discovered recipes and their upgrade levels.
    /// </summary>
    [JsonProperty("discovered_recipes")]
    public Dictionary<ResearchCraftType, int> DiscoveredRecipes;

    [JsonProperty("timed_production")]
    public WarehouseProductionContainer TimedProduction;

    [JsonProperty("instant_production")]
    public WarehouseProductionContainer InstantProduction;

    /// <summary>
    /// The recipe being researched (None if no research is underway) and when the research ends.
    /// </summary>
    [JsonProperty("researched_item")]
    public ResearchCraftType ItemBeingResearched;

    [JsonProperty("research_end_time")]
    public long ResearchEndTime;

    [JsonConstructor]
    public CraftingContainer()
    { }

    public CraftingContainer(ResearchCraftManager manager)
    {
        if (manager == null)
            return;

        DiscoveredRecipes = new Dictionary<ResearchCraftType, int>(manager.DiscoveredRecipes);
        TimedProduction = new WarehouseProductionContainer(manager.TimedProduction);
        InstantProduction = new WarehouseProductionContainer(manager.InstantProduction);
        ItemBeingResearched = manager.ItemBeingResearched;
        ResearchEndTime = TimeManager.DateTimeToUnixTimeStamp(manager.ResearchSlot.GetEndTime());
    }

    /// <summary>
    /// Sets the research and crafting manager according to the container's data.
    /// </summary>
    public void InitCraftingManager(ResearchCraftManager manager)
    {
        if (manager == null)
            return;

        if (DiscoveredRecipes != null)
            manager.DiscoveredRecipes = new Dictionary<ResearchCraftType, int>(DiscoveredRecipes);
        if (TimedProduction != null)
            TimedProduction.InitCrafting(manager.TimedProduction);
        if (InstantProduction != null)
            InstantProduction.InitCrafting(manager.InstantProduction);

        manager.ClearCurrentResearch();
        if (ItemBeingResearched != ResearchCraftType.None)
        {
            manager.ItemBeingResearched = ItemBeingResearched;
            manager.ResearchSlot.ResearchType = ItemBeingResearched;
            manager.ResearchSlot.InitTimer(TimeManager.UnixTimeStampToDateTime(ResearchEndTime));
        }
    }
}
