using System.Collections.Generic;

/// <summary>
/// A city event: its title and art, its run time, and its goals (illnesses to cure, items to give),
/// each worth its goal value in event score every time the player scores it.
/// </summary>
public class CityEvent
{
    public int Id;
    public string Title;
    public string Description;
    public CityEventArtType EventArtType;
    public TimeObject EventTimer;
    public List<CityEventGoal> Goals = new List<CityEventGoal>();
    public List<CityEventGoalTierContainer> GoalTiers = new List<CityEventGoalTierContainer>();

    /// <summary>
    /// Has the event started (time left no longer than its length) and not yet ended?
    /// </summary>
    public bool IsActive
    {
        get { return EventTimer != null && !EventTimer.HasFinished && EventTimer.TimeRemaining <= EventTimer.Duration; }
    }

    public int GetIllnessValue(IllnessType illness)
    {
        int value = 0;
        for (int i = 0; i < Goals.Count; i++)
        {
            if (Goals[i].IsIllnessTargeted(illness))
                value += Goals[i].GoalValue;
        }
        return value;
    }

    public int GetItemValue(WarehouseItemType item)
    {
        int value = 0;
        for (int i = 0; i < Goals.Count; i++)
        {
            if (Goals[i].IsItemTargeted(item))
                value += Goals[i].GoalValue;
        }
        return value;
    }

    public void PlayerCuredIllness(IllnessType illness)
    {
        for (int i = 0; i < Goals.Count; i++)
        {
            if (Goals[i].IsIllnessTargeted(illness))
                Goals[i].TimesScored++;
        }
    }

    public void PlayerGaveItem(WarehouseItemType item)
    {
        for (int i = 0; i < Goals.Count; i++)
        {
            if (Goals[i].IsItemTargeted(item))
                Goals[i].TimesScored++;
        }
    }

    /// <summary>
    /// How many times each goal was scored, in goal order.
    /// </summary>
    public int[] GetGoalScores()
    {
        int[] scores = new int[Goals.Count];
        for (int i = 0; i < Goals.Count; i++)
        {
            scores[i] = Goals[i].TimesScored;
        }
        return scores;
    }
}
