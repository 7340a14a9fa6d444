/*
 * Defines the runtime goals of quests. CreateNewGoal turns a goal definition into the matching
 * goal class, and each class reads a live game value through GetWatchedValue. After Init, and
 * InitForDaily for daily goals, callers poll CanComplete, GetGoalProgress and
 * GetGoalProgressString. By default these measure the watched value minus Start against
 * TargetGoal, though many subclasses switch to absolute comparisons or to a room or item fixed at
 * Init. The reward methods compute daily rewards from player level, goal size and a seed.
 */
using System;
using System.Collections.Generic;
using AlleTro.Analytics;
using UnityEngine;

/// <summary>
/// The base of every quest goal: a watched value (rooms built, reputation, patients cured, ...) that has
/// to reach TargetGoal. A delta goal counts from Start, the watched value when the goal is initialized;
/// goals that count events add them up in CurrentValue and watch that.
/// </summary>
public abstract class QuestGoal
{
    /// <summary>
    /// Baseline subtracted from the watched value by the base progress methods; it is 0 unless Init
    /// or a subclass sets it.
    /// </summary>
    public int Start;
    public int TargetGoal;
    public int CurrentValue;
    public bool IsDeltaGoal;

    public QuestGoal()
    {
    }

    public QuestGoal(QuestGoalDefinition goalDefinition)
    {
        if (goalDefinition == null)
        {
            return;
        }

        TargetGoal = goalDefinition.TargetGoal;
        IsDeltaGoal = goalDefinition.IsDeltaGoal;
    }

    public abstract QuestGoalType GoalType { get; }

    public abstract int GetWatchedValue();

    public abstract string GetGoalTitle();

    public virtual Sprite GetGoalSprite()
    {
        return null;
    }

    /// <summary>
    /// Dispatches on the definition's runtime type using is-checks in the listed order, so the
    /// first match wins. A null definition matches none of them, logs an error and returns null, as
    /// does any definition type not listed.
    /// </summary>
    public static QuestGoal CreateNewGoal(QuestGoalDefinition goalDefinition)
    {
        if (goalDefinition is PlaceRoomGoalDefinition) return new PlaceRoomQuestGoal(goalDefinition as PlaceRoomGoalDefinition);
        if (goalDefinition is PlacePropGoalDefinition) return new PlacePropQuestGoal(goalDefinition as PlacePropGoalDefinition);
        if (goalDefinition is CurePatientGoalDefinition) return new CurePatientQuestGoal(goalDefinition as CurePatientGoalDefinition);
        if (goalDefinition is ReputationGoalDefinition) return new ReputationQuestGoal(goalDefinition as ReputationGoalDefinition);
        if (goalDefinition is ReplaceDoctorGoalDefinition) return new ReplaceDoctorQuestGoal(goalDefinition as ReplaceDoctorGoalDefinition);
        if (goalDefinition is UpgradeRoomGoalDefinition) return new UpgradeRoomQuestGoal(goalDefinition as UpgradeRoomGoalDefinition);
        if (goalDefinition is PurchaseBlockGoalDefinition) return new PurchaseBlockQuestGoal(goalDefinition as PurchaseBlockGoalDefinition);
        if (goalDefinition is IncreaseCureRateGoalDefinition) return new IncreaseCureRateQuestGoal(goalDefinition as IncreaseCureRateGoalDefinition);
        if (goalDefinition is SendItemPackageGoalDefinition) return new SendItemPackageQuestGoal(goalDefinition as SendItemPackageGoalDefinition);
        if (goalDefinition is ResearchItemGoalDefinition) return new ResearchItemQuestGoal(goalDefinition as ResearchItemGoalDefinition);
        if (goalDefinition is GoogleAchievementGoalDefinition) return new GoogleAchievementQuestGoal(goalDefinition as GoogleAchievementGoalDefinition);

        Debug.LogError("No quest goal defined for goal definition " + goalDefinition);
        return null;
    }

    /// <summary>
    /// Called when the quest becomes active: event counts restart and a delta goal starts from the present value.
    /// </summary>
    public virtual void Init()
    {
        CurrentValue = 0;
        Start = IsDeltaGoal ? GetWatchedValue() : 0;
    }

    public virtual void InitForDaily()
    {
    }

    /// <summary>
    /// Delta example: with Start 4 and TargetGoal 3, a watched value of 7 gives 7 - 4 = 3, which
    /// meets the target.
    /// </summary>
    public virtual bool CanComplete()
    {
        return GetWatchedValue() - Start >= TargetGoal;
    }

    /// <summary>
    /// A zero target counts as done and avoids dividing by zero. With Start 4, TargetGoal 3 and a
    /// watched value of 5 the result is 1/3. Values below Start or past the target are clamped into
    /// 0 to 1.
    /// </summary>
    public virtual float GetGoalProgress()
    {
        if (TargetGoal == 0)
        {
            return 1;
        }

        return Mathf.Clamp01((float)(GetWatchedValue() - Start) / TargetGoal);
    }

    public virtual string GetGoalProgressString()
    {
        // Clamping keeps the shown count between 0 and the target, so overshooting a target of 3
        // still reads as 3 / 3.
        int value = Mathf.Clamp(GetWatchedValue() - Start, 0, TargetGoal);
        return ($"{value} / {TargetGoal}");
    }

    public virtual void QuestCompleted()
    {
    }

    #region Daily quest rewards
    // Rewards grow with the player's level and the size of the goal; the seed makes them the same for the whole day.
    private float GetRewardFactor(int playerLevel, int randSeed)
    {
        System.Random rand = new System.Random(randSeed);
        // Size grows with the square root of the goal span, with a floor of 1 so that a zero or
        // negative span still pays. For a ReputationQuestGoal after InitForDaily, TargetGoal -
        // Start is exactly the requested increase.
        float size = Mathf.Sqrt(Mathf.Max(1, TargetGoal - Start));
        // NextDouble lies in [0, 1), so the multiplier runs from 0.8 up to just under 1.2.
        // Example: level 6 and a span of 9 give (4 + 6) * 3 = 30, so the factor falls between 24
        // and 36. Each reward method builds its own Random from the same seed, so they share one
        // multiplier.
        return (4 + playerLevel) * size * (0.8f + 0.4f * (float)rand.NextDouble());
    }

    public virtual int GetExpReward(int playerLevel, int randSeed)
    {
        return Mathf.RoundToInt(GetRewardFactor(playerLevel, randSeed));
    }

    public virtual int GetMoneyReward(int playerLevel, int randSeed)
    {
        // Money is 25 times the factor: a factor of 30 gives 750, while experience gets 30 and
        // reputation 30 / 5 = 6.
        return Mathf.RoundToInt(25 * GetRewardFactor(playerLevel, randSeed));
    }

    public virtual int GetRepReward(int playerLevel, int randSeed)
    {
        return Mathf.RoundToInt(GetRewardFactor(playerLevel, randSeed) / 5);
    }

    public virtual int GetPremiumMoneyReward(int playerLevel, int randSeed)
    {
        return 0;
    }
    #endregion
}

#region Quest Goal Definition Classes

/// <summary>
/// Goal met when a cure rate, in whole percent, reaches TargetGoal. TargetIllness None means the
/// overall rate; any other value means the rate of that illness.
/// </summary>
public class IncreaseCureRateQuestGoal : QuestGoal
{
    public IllnessType TargetIllness;
    /// <summary>
    /// Percentage points to gain. Init adds this to the overall rate, and GetGoalProgress uses it
    /// as the width of the progress window.
    /// </summary>
    public float TargetGain;
   
    
    public IncreaseCureRateQuestGoal() : base()
    {
    }

    public IncreaseCureRateQuestGoal(IncreaseCureRateGoalDefinition goalDefinition) : base(goalDefinition)
    {
        if (goalDefinition == null)
        {
            return;
        }

        Start = 0;
        TargetGoal = goalDefinition.TargetGoal;
        TargetIllness = goalDefinition.TargetIllness;

        TargetGain = goalDefinition.TargetGain;
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.IncreaseCureRate; }
    }

    /// <summary>
    /// Only the overall rate gets a moving target: Start is the current rate, and TargetGoal is
    /// that rate plus TargetGain, capped at 67. For example, 52 plus 10 gives 62, while 60 plus 10
    /// gives 67. Illness goals keep their defined TargetGoal. base.Init is not called here.
    /// </summary>
    public override void Init()
    {
        if (TargetIllness == IllnessType.None)
        {
            Start = Mathf.RoundToInt(PlayerStatsManager.GetOverallCureRate() * 100);
            TargetGoal = Mathf.RoundToInt(Mathf.Min(Mathf.RoundToInt(PlayerStatsManager.GetOverallCureRate() * 100) + TargetGain, 67));
        }
    }

    public override bool CanComplete()
    {
        return GetWatchedValue() >= TargetGoal;

    }

    public override string GetGoalTitle()
    {
        string goalString = String.Empty;

        if (TargetIllness == IllnessType.None)
        {
            goalString = LocalizationManager.GetText("QUEST_GOAL_TOTAL_CURERATE_TEXT");
            // TargetGoal is in whole percent. Dividing by 100 and formatting with P0 shows 62 as a
            // percentage with no decimals, styled for the current culture.
            return string.Format(goalString, (TargetGoal / 100f).ToString("P0"));
        }
        else
        {
            Illness illness = IllnessManager.GetIllnessByType(TargetIllness);
            if (illness == null)
            {
                return string.Empty;
            }

            goalString = LocalizationManager.GetText("QUEST_GOAL_ILLNESS_CURERATE_TEXT");
            return string.Format(goalString, (TargetGoal / 100f).ToString("P0"), illness.Name);
        }
    }

    public override string GetGoalProgressString()
    {
        int value = GetWatchedValue();
        return ($"{value} / {TargetGoal}");
    }

    public override int GetWatchedValue()
    {
        if (TargetIllness == IllnessType.None)
        {
            // The overall rate is rounded to the nearest percent, while the illness rate below is
            // truncated: a rate of 0.629 reads 63 here but 62 there.
            return Mathf.RoundToInt(PlayerStatsManager.GetOverallCureRate() * 100);
        }
        else
        {
            IllnessStats illnessStats = PlayerStatsManager.GetIllnessStats(TargetIllness);
            if (illnessStats == null)
            {
                return 0;
            }

            return (int)(illnessStats.GetSuccessRate() * 100);
        }
    }

    public override float GetGoalProgress()
    {
        if (TargetGoal == 0)
        {
            return 1;
        }

        // Measures how far the rate has come within a window of TargetGain below the target:
        // target 62, gain 10 and a rate of 57 give (57 - 62 + 10) / 10 = 0.5. Negative values are
        // raised to 0, but the result is not capped at 1.
        float progress = (GetWatchedValue() - TargetGoal + TargetGain) / TargetGain;
        if (progress < 0)
        {
            progress = 0;
        }
        return progress;
    }
    
    public override Sprite GetGoalSprite()
    {
        return ResourcesManager.Instance.RedCrossSprite;
    }
}

/// <summary>
/// Counts placed props of one type, optionally restricted to a single model variation.
/// </summary>
public class PlacePropQuestGoal : QuestGoal
{
    public PropType PropType;
    public int TargetVariation;

    public PlacePropQuestGoal() : base()
    {
    }

    public PlacePropQuestGoal(PlacePropGoalDefinition goalDefinition) : base(goalDefinition)
    {
        if (goalDefinition == null)
        {
            return;
        }

        PropType = goalDefinition.PropType;
        TargetVariation = goalDefinition.TargetVariation;
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.PlaceProp; }
    }

    public override void Init()
    {
        base.Init();
    }

    public override int GetWatchedValue()
    {
        int count = PropManager.GetPlacedPropsCount(PropType, TargetVariation);
        return count;
    }

    /// <summary>
    /// Counts a placement only for delta goals, and only when the type matches and either the
    /// variation matches or TargetVariation is negative, which accepts any variation.
    /// </summary>
    public void PropPlaced(Prop prop)
    {
        if (!IsDeltaGoal || prop == null)
        {
            return;
        }
        
        if (prop.PropType == PropType)
        {
            if (TargetVariation < 0 || prop.ModelVariation == TargetVariation)
            {
                CurrentValue++;
            }
        }
    }

    public override string GetGoalTitle()
    {
        string nameString = String.Empty;

        if (TargetGoal > 1)
        {
            nameString = PropDefinition.GetPropPluralName(PropType, TargetVariation);
        }
        else
        {
            nameString = PropDefinition.GetPropName(PropType, TargetVariation);    
        }

        string goalName = String.Empty;

        // Delta and non-delta goals use different text keys. Both receive the target count as {0}
        // and the prop name as {1}; more than one required item selects the plural name.
        if (IsDeltaGoal)
        {
            goalName = LocalizationManager.GetText("QUEST_GOAL_PLACE_PROP_TOTAL_TEXT");
        }
        else
        {
            goalName = LocalizationManager.GetText("QUEST_GOAL_PLACE_PROP_TEXT");            
        }
        
        string output = string.Format(goalName, TargetGoal, nameString);
        return output;
    }

    public override Sprite GetGoalSprite()
    {
        return PropDefinition.GetPropIcon(PropType, TargetVariation);
    }
    
    private string FormatGoalString(string goalString)
    {
        if (goalString == null)
        {
            return string.Empty;
        }

        string propName = String.Empty;
        return string.Format(goalString, TargetGoal, propName);

    }
}

/// <summary>
/// Goal on the number of placed rooms of one type, using the base Init, CanComplete and progress
/// rules. A delta goal counts rooms added after activation; any other goal counts all of them.
/// </summary>
public class PlaceRoomQuestGoal : QuestGoal
{
    public RoomType RoomType;

    public PlaceRoomQuestGoal() : base()
    {
    }

    public PlaceRoomQuestGoal(PlaceRoomGoalDefinition goalDefinition) : base(goalDefinition)
    {
        if (goalDefinition == null)
        {
            return;
        }

        RoomType = goalDefinition.RoomType;
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.PlaceRoom; }
    }

    public override int GetWatchedValue()
    {
        int roomCount = RoomManager.GetPlacedRoomsCount(RoomType, false);
        return roomCount;
    }

    public override string GetGoalTitle()
    {
        string roomName = RoomDefinition.GetRoomName(RoomType);

        string goalString = LocalizationManager.GetText("QUEST_GOAL_CONSTRUCT_ROOM_TEXT");
        string output = string.Format(goalString, TargetGoal, roomName);
        return output;
    }

    public override Sprite GetGoalSprite()
    {
        return RoomDefinition.GetRoomIcon(RoomType);
    }
}

public class PurchaseBlockQuestGoal : QuestGoal
{
    public PurchaseBlockQuestGoal() : base()
    {
    }

    public PurchaseBlockQuestGoal(PurchaseBlockGoalDefinition questDefinition) : base(questDefinition)
    {
        if (questDefinition == null)
        {
            return;
        }
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.PurchaseBlock; }
    }

    /// <summary>
    /// Start is set to the current open-block count whatever IsDeltaGoal says, so only blocks
    /// opened after activation count. With 12 open and a target of 2, the goal completes at 14.
    /// </summary>
    public override void Init()
    {
        base.Init();
        
        Start = GetWatchedValue();
    }

    public override int GetWatchedValue()
    {
        List<GridBlock> openBlocks = BlockManager.Instance.GridBlocks.FindAll(block => { return block != null && block.IsOpen; });
        return openBlocks.Count;
    }

    public override string GetGoalTitle()
    {
        string goalString = LocalizationManager.GetText("QUEST_GOAL_PURCHASE_BLOCKS_TEXT");
        return string.Format(goalString, TargetGoal);
    }

    public override Sprite GetGoalSprite()
    {
        return null;
    }
}

/// <summary>
/// Binary goal, met once the chosen room has a doctor whose PersonId differs from StartDoctorId. It
/// overrides the progress methods, so its watched value plays no part.
/// </summary>
public class ReplaceDoctorQuestGoal : QuestGoal
{
    public Room Room;
    public long StartDoctorId;

    private RoomType roomType;

    public ReplaceDoctorQuestGoal() : base()
    {
    }

    public ReplaceDoctorQuestGoal(ReplaceDoctorGoalDefinition goalDefinition) : base(goalDefinition)
    {
        if (goalDefinition == null)
        {
            return;
        }

        roomType = goalDefinition.targetRoomType;
        // Forced to 1 whatever the definition says, matching the 0 / 1 and 1 / 1 progress strings.
        TargetGoal = 1;
    }


    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.ReplaceDoctor; }
    }


    public override void Init()
    {
        base.Init();
        // Watches the first placed room of the target type. With no such room, an error is logged
        // outside testing and Room keeps its previous value, which is null for a new goal, so
        // CanComplete stays false.
        List<Room> rooms = RoomManager.GetPlacedRoomsOfType(roomType);
        
        if (rooms == null || rooms.IsEmpty())
        {
            if (!HossimSettings.IsTesting)
            {
                Debug.LogError("Cannot init replace room doctor quest: couldn't find room of type " + roomType);
            }
            
            return;
        }

        Room = rooms[0];
        // With -1 as the baseline, any current doctor whose PersonId is not -1 completes the goal.
        StartDoctorId = -1;
    }

    public override bool CanComplete()
    {
        if (Room == null)
        {
            return false;
        }
        
        return (Room.CurrentDoctor != null && Room.CurrentDoctor.PersonId != StartDoctorId);
    }

    public override float GetGoalProgress()
    {
        if (CanComplete())
        {
            return 1;
        }

        return 0;
    }

    public override string GetGoalProgressString()
    {
        string output = "0 / 1";
        if (CanComplete())
        {
            output = "1 / 1";
        }

        return output;
    }

    public override string GetGoalTitle()
    {
        // Names the staff type of the room's first staff slot. The title stays empty until a room
        // with at least one slot is known.
        if (Room != null && Room.StaffSlots.Count > 0)
        {
            RoomStaffSlot staffSlot = Room.StaffSlots[0];
            string staffString = PersonManager.GetPersonTypeLocalizedString(staffSlot.GetStaffMemberType(), false, true);

            string goalString = LocalizationManager.GetText("QUEST_GOAL_HIRE_STAFF_TEXT");
            return String.Format(goalString, staffString);
        }

        return String.Empty;
    }

    public override int GetWatchedValue()
    {
        return 0;
    }
    
    public override Sprite GetGoalSprite()
    {
        return null;
    }
}

public class ReputationQuestGoal : QuestGoal
{
    public Room Room;

    public ReputationQuestGoal() : base()
    {
    }

    public ReputationQuestGoal(ReputationGoalDefinition questDefinition) : base(questDefinition)
    {
        if (questDefinition == null)
        {
            return;
        }
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.Reputation; }
    }

    /// <summary>
    /// Turns the definition's amount into an absolute target: reputation 120 and an amount of 30
    /// give Start 120 and TargetGoal 150. Each call adds to TargetGoal again, so it must run only
    /// once per activation.
    /// </summary>
    public override void InitForDaily()
    {
        Start = GetWatchedValue();
        TargetGoal = Start + TargetGoal;
    }

    public override bool CanComplete()
    {
        return GetWatchedValue() >= TargetGoal;
    }

    public override int GetWatchedValue()
    {
        return PlayerProfile.CurrentPlayer.Reputation;
    }   
    public override float GetGoalProgress()
    {
        if (TargetGoal == 0)
        {
            return 1;
        }

        // Delta goals measure within the span from Start to the target: 135 within 120 to 150
        // gives 15 / 30 = 0.5. Other goals divide reputation by the target. Neither branch is
        // clamped, so the result can go above 1 or below 0.
        float progress = IsDeltaGoal ? (float)(GetWatchedValue() - Start) / (TargetGoal - Start) : (float)GetWatchedValue() / TargetGoal;
        return progress;
    }

    public override string GetGoalProgressString()
    {
        if (IsDeltaGoal)
        {
            // Shows the gain so far over the span, for example 15 / 30. Unlike the base string, it
            // is not clamped.
            int startValue = GetWatchedValue() - Start;
            int endValue = TargetGoal - Start;
            return ($"{startValue} / {endValue}");
        }
        else
        {
            return base.GetGoalProgressString();   
        }
    }

    public override string GetGoalTitle()
    {
        string goalString = String.Empty;
        string output = String.Empty;

        if (IsDeltaGoal)
        {
            goalString = LocalizationManager.GetText("QUEST_GOAL_REPUTATION_INCREASE_TEXT");
            output = string.Format(goalString, TargetGoal - Start);
        }
        else
        {
            goalString = LocalizationManager.GetText("QUEST_GOAL_REPUTATION_TEXT");
            output = string.Format(goalString, TargetGoal);
        }

        return output;
    }

    public override Sprite GetGoalSprite()
    {
        return null;
    }
}

/// <summary>
/// Watches the booster level reached in research for one ResearchCraftType. The base rules compare
/// that level, less Start, with TargetGoal.
/// </summary>
public class ResearchItemQuestGoal : QuestGoal
{
    public ResearchCraftType ResearchType;
    
    public ResearchItemQuestGoal() : base()
    {
    }

    public ResearchItemQuestGoal(ResearchItemGoalDefinition goalDefinition) : base(goalDefinition)
    {
        ResearchType = goalDefinition.ResearchType;
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.ResearchItem; }
    }

    public override Sprite GetGoalSprite()
    {
        CraftingRecipe recipe = CraftingDefinition.GetCraftRecipeDefinition(ResearchType);

        return WarehouseItemDefinition.GetItemSprite(recipe.Result);
    }

    public override string GetGoalTitle()
    {
        CraftingRecipe recipe = CraftingDefinition.GetCraftRecipeDefinition(ResearchType);
        string name = WarehouseItemDefinition.GetItemName(recipe.Result);

        string goalString = string.Empty;
        
        // A positive target names the level to reach; a zero target uses the plain research text
        // with only the item name.
        if (TargetGoal > 0)
        {
            goalString = LocalizationManager.GetText("QUEST_GOAL_RESEARCH_CURE_LEVEL_TEXT");
            return string.Format(goalString, name, TargetGoal);
        }

        goalString = LocalizationManager.GetText("QUEST_GOAL_RESEARCH_CURE_TEXT");
            return string.Format(goalString, name);
    }

    public override int GetWatchedValue()
    {
        return ResearchCraftManager.Instance.GetBoosterLevel(ResearchType);
    }
}

/// <summary>
/// Goal met when enough of one warehouse item is in stock. On completion, those items are taken out
/// of the warehouse.
/// </summary>
public class SendItemPackageQuestGoal : QuestGoal
{
    public WarehouseItemType TargetItem;

    public SendItemPackageQuestGoal() : base()
    {
    }

    public SendItemPackageQuestGoal(SendItemPackageGoalDefinition goalDefinition) : base(goalDefinition)
    {
        if (goalDefinition == null)
        {
            return;
        }

        TargetItem = goalDefinition.TargetItem;
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.SendItemPackage; }
    }

    public override string GetGoalTitle()
    {
        string goalString = LocalizationManager.GetText("QUEST_GOAL_GIVE_ITEMS_TEXT");
        string output = String.Format(goalString, TargetGoal, WarehouseItemDefinition.GetItemName(TargetItem));
        return output;
    }

    public override int GetWatchedValue()
    {
        return Warehouse.PlayerWarehouse.GetItemStocks(TargetItem);
    }

    public override void QuestCompleted()
    {
        base.QuestCompleted();
        
        // Removes exactly TargetGoal items from stock, then reports the change to analytics with
        // the item and amount as parameters.
        Warehouse.PlayerWarehouse.RemoveItem(TargetItem, TargetGoal);

        string []parms = EventDefinitions.GetWarehouseItemParams(new Dictionary<WarehouseItemType, int>{{TargetItem, TargetGoal}});
        var eventDictionary = EventDefinitions.CreatePurchaseParams("Quests", "SendItemsQuestComplete", string.Empty, parms);
        AnalyticsManager.SendAlleTroBalanceChangeEvent(eventDictionary);
    }

    public override int GetMoneyReward(int playerLevel, int randSeed)
    {
        float price = WarehouseItemDefinition.GetItemPrice(TargetItem);
        int itemValue = (int)(price * TargetGoal);
        
        float multiply = 0.75f;
        // Adds 75 % of the items' market value to the base money: a price of 20 and a target of 3
        // give a value of 60, and so 45 extra.
        int finalMoney = base.GetMoneyReward(playerLevel, randSeed) + (int)(multiply * itemValue);

        return finalMoney;
    }

    public override void Init()
    {
        base.Init();
        
        // Daily definitions leave the item as NONE; a goal that reaches Init without a chosen item
        // falls back to herbal tea.
        if (TargetItem == WarehouseItemType.NONE)
        {
            TargetItem = WarehouseItemType.Booster_HerbalTea;
        }
    }

    public override void InitForDaily()
    {
        base.InitForDaily();

        int dayCount = TimeManager.Now.Day;
        // Seeding with the day value of TimeManager.Now makes the pick repeatable for the same day
        // value and player level. Only the first key of the returned selection is used.
        System.Random rand = new System.Random(dayCount);
        Dictionary<WarehouseItemType, int> itemSelection = WarehouseItemDefinition.GetRandomStoreItemsSelection(1, 1, PlayerProfile.CurrentPlayer.Level, rand);

        if (itemSelection != null && itemSelection.Count > 0)
        {
            foreach (WarehouseItemType itemType in itemSelection.Keys)
            {
                TargetItem = itemType;
                break;
            }
        }
        else
        {
            TargetItem = WarehouseItemType.Booster_HerbalTea;
        }

        
    }

    public override Sprite GetGoalSprite()
    {
        return WarehouseItemDefinition.GetItemSprite(TargetItem);
    }
}

public class UpgradeRoomQuestGoal : QuestGoal
{
    public Room Room;
    public int StartLevel;

    public UpgradeRoomQuestGoal() : base()
    {
    }

    public UpgradeRoomQuestGoal(UpgradeRoomGoalDefinition questDefinition) : base(questDefinition)
    {
        if (questDefinition == null)
        {
            return;
        }
    }

    public override QuestGoalType GoalType
    {
        get { return QuestGoalType.UpgradeRoom; }
    }

    public override void Init()
    {
        base.Init();

        // Candidates are placed rooms not yet at max level. With none, an error is logged and Room
        // stays unset, so the watched value is 0.
        List<Room> upgradeableRooms = RoomManager.PlacedRooms.FindAll(room => { return !room.IsMaxLevel(); });

        if (upgradeableRooms.Count == 0)
        {
            Debug.LogError("Cannot initialize upgrade room quest: there are no upgradeable rooms in the hospital!");
            return;
        }

        // Range with int arguments excludes the upper bound, so the index is always valid. Start
        // is the picked room's level, so a room at level 2 with a target of 1 completes at level
        // 3. A new room is drawn on each Init call.
        int randIndex = UnityEngine.Random.Range(0, upgradeableRooms.Count);
        Room = upgradeableRooms[randIndex];
        Start = GetWatchedValue();
    }

    public override int GetWatchedValue()
    {
        if (Room != null)
        {
            return Room.Level;
        }

        return 0;
    }

    public override string GetGoalTitle()
    {
        string goalString = LocalizationManager.GetText("QUEST_GOAL_UPGRADE_ROOMS_TEXT");
        return string.Format(goalString, TargetGoal);
    }
    
    public override Sprite GetGoalSprite()
    {
        return null;
    }
}

#endregion
