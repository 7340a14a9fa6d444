/*
 * Holds the one running research: its recipe type, None when idle, and a timer whose length comes
 * from CraftingDefinition for the level the manager says comes next. BeginResearch only acts on an
 * idle slot. The manager polls IsResearchFinished and clears the slot when it is done.
 */
using System;
using UnityEngine;

public class ResearchSlot
{
    //stores currently researched object type
    public ResearchCraftType ResearchType;

    //stores end time etc.
    TimeObject timer;

    public ResearchSlot()
    {
        Clear();
    }

    public bool IsAvailable { get { return ResearchType == ResearchCraftType.None; } }

    public void Clear()
    {
        ResearchType = ResearchCraftType.None;
        // Start and end are both now, so an idle slot has a timer that has already run out.
        timer = new TimeObject(TimeManager.Now, TimeManager.Now);
    }

    public void BeginResearch(ResearchCraftType itemType)
    {
        if (!IsAvailable)
        {
            return;
        }

        ResearchType = itemType;

        // The manager is asked before the recipe gains its new level, so the duration belongs to
        // the level being researched.
        int upgradeLevel = ResearchCraftManager.Instance.GetBoosterUpgradeLevel(itemType);
        float time = CraftingDefinition.GetRecipeUpgradeTime(ResearchType, upgradeLevel);

        //this will set the timer to the correct time!
        InitTimer(TimeManager.GetFutureDateTime(time));
    }

    public float GetRemainingTime()
    {
        return timer.TimeRemaining;
    }

    /// <summary>
    /// The duration is recomputed from the manager's current level rather than stored when research
    /// begins.
    /// </summary>
    public float GetDuration()
    {
        int upgradeLevel = ResearchCraftManager.Instance.GetBoosterUpgradeLevel(ResearchType);
        return CraftingDefinition.GetRecipeUpgradeTime(ResearchType, upgradeLevel);
    }

    public System.DateTime GetEndTime()
    {
        return timer.EndTime;
    }

    public void InitTimer(System.DateTime endTime)
    {
        timer.InitTimer(TimeManager.Now, endTime);
    }

    public bool IsResearchFinished()
    {
        if (IsAvailable)
        {
            return false;
        }

        return timer.HasFinished;
    }

    /// <summary>
    /// Free when idle or when the tutorial makes instant research free. Otherwise it reuses the
    /// production slot's diamond formula on the remaining seconds.
    /// </summary>
    public int GetInstantPrice()
    {
        if (IsAvailable)
        {
            return 0;
        }

        if(TutorialActionManager.ShouldInstantResearchBeFree())
        {
            return 0;
        }

        int val = WarehouseProductionSlot.GetInstantDiamondPrice(GetRemainingTime());

        return val;
    }
}
