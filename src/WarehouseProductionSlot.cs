/*
 * Represents one production slot: an item type, NONE when free, plus a timer set from that item's
 * production time. BeginProduction starts it, SpeedUpProduction pulls the end time forward, and
 * ClaimItem moves one item into the player's warehouse and frees the slot. Static helpers turn
 * remaining seconds into a diamond price and a diamond amount back into seconds.
 */
using System;
using UnityEngine;

public class WarehouseProductionSlot
{
    //this is what item is being produced right now in this slot
    public WarehouseItemType ItemType;

    //stores all the timer information, end time, etc
    TimeObject timer; 

    public WarehouseProductionSlot()
    {
        Clear();
    }

    public bool IsAvailable { get { return ItemType == WarehouseItemType.NONE; } }

    public void Clear()
    {
        ItemType = WarehouseItemType.NONE;
        timer = new TimeObject(TimeManager.Now, TimeManager.Now);
    }

    public void BeginProduction(WarehouseItemType itemType)
    {
        if(!IsAvailable)
        {
            return;
        }

        ItemType = itemType;
        float time = WarehouseItemDefinition.GetItemProductionTime(ItemType);

        //this will set the timer to the correct time!
        InitTimer(TimeManager.GetFutureDateTime(time));

        TutorialActionManager.WarehouseItemProductionBegun(ItemType);
    }

    public float GetRemainingTime()
    {
        return timer.TimeRemaining;
    }

    public float GetDuration()
    {
        return WarehouseItemDefinition.GetItemProductionTime(ItemType);
    }

    public System.DateTime GetEndTime()
    {
        return timer.EndTime;
    }

    public void InitTimer(System.DateTime endTime)
    {
        timer.InitTimer(TimeManager.Now, endTime);
    }

    /// <summary>
    /// Moves the end time earlier by the given seconds; an idle slot is left unchanged.
    /// </summary>
    public void SpeedUpProduction(int seconds)
    {
        if(IsAvailable)
        {
            return;
        }
        if(timer != null)
        {
            timer.IncreaseEndTime(-seconds);
        }
    }

    public bool CanClaimItem()
    {
        if(IsAvailable)
        {
            return false;
        }

        return timer.HasFinished;
    }

    /// <summary>
    /// instant skips the timer check. A full warehouse fails the claim and keeps the item in the
    /// slot. Success resets only the item type, not the timer.
    /// </summary>
    public bool ClaimItem(bool instant = false)
    {
        if(!instant && !CanClaimItem())
        {
            return false;
        }

        if(!Warehouse.PlayerWarehouse.CanAddItem(ItemType, 1))
        {
            return false;
        }

        Warehouse.PlayerWarehouse.AddItem(ItemType, 1);
        TutorialActionManager.WarehouseItemClaimed(ItemType);
        ItemType = WarehouseItemType.NONE;
        return true;
    }

    public int GetInstantPrice()
    {
        if(TutorialActionManager.ShouldInstantCuresBeFree())
        {
            return 0;
        }

        if (IsAvailable)
        {
            return 0;
        }

        return GetInstantDiamondPrice(GetRemainingTime());
    }

    /// <summary>
    /// Free at or below the free time limit. Up to 1200 seconds the price is a 1.05 base plus a
    /// linear per-second rate; after that, each extra second costs the rate divided by 1.68.
    /// Example with a rate of 0.01 and 1800 s: 1.05 + 12 = 13.05, plus 600 × 0.01 / 1.68 ≈ 3.57,
    /// giving 16.62, which truncates to 16.
    /// </summary>
    public static int GetInstantDiamondPrice(float time)
    {
        if (TutorialActionManager.ShouldInstantCuresBeFree())
        {
            return 0;
        }

        if (time <= HossimSettings.InstantTimerCostFreeTime)
        {
            return 0;
        }

        float CostPerTime = HossimSettings.WarehouseProductionCostPerSecond;
        float retVal;
        if (time <= 1200)
        {
            retVal = 1.05f + CostPerTime * time;
        }
        else
        {
            retVal = 1.05f + CostPerTime * 20 * 60;
            time -= 1200;
            retVal += CostPerTime * time / 1.68f;
        }
        return (int)retVal;
    }

    /// <summary>
    /// Gives the seconds the diamonds buy, as the same share of the total time, rounded down to a
    /// multiple of 5. E.g. price 16 over 1800 s: 8 diamonds give 900, and 5 give 562.5 → 562 → 560.
    /// A zero price with positive diamonds makes the float ratio infinite, so the whole time is
    /// returned.
    /// </summary>
    public static int GetInstantDiamondTimeValue(float totalTime, int diamonds)
    {
        float diamondCost = GetInstantDiamondPrice(totalTime);
        float retVal = diamonds / diamondCost;
        if (retVal >= 1)
        {
            return (int)totalTime;
        }
        else
        {
            int newtime = (int)(totalTime * retVal);
            newtime -= newtime % 5;
            return newtime;
        }
    }
}
