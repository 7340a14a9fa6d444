/*
 * Defines 21 fixed combo rewards and rescales their experience and money amounts to the player's
 * level. Init collects the shared reward items into comboQuestRewards. On the first call it
 * records their unscaled experience and money, and on later calls it restores those values, before
 * scaling every nonzero amount. Each stored amount is read as a percentage of a level-based reward
 * from CalculateExpReward or CalculateMoneyReward. Those add a random part, so two calls at the
 * same level can give different numbers. Init must run before the SetReal methods, since they read
 * comboQuestRewards.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginRewardDefinition
{

    public LoginRewardDefinition()
    {
    }


    /// <summary>
    /// Filled by Init in the order of the questComboRewardDay fields, so index 0 holds
    /// questComboRewardDay01.
    /// </summary>
    public static List<RewardItem> comboQuestRewards;

    // unscaled exp and money values of the combo rewards, in list order
    private static List<int> baseExpRewards;
    private static List<int> baseMoneyRewards;

    /// <summary>
    /// Each field is one shared instance that Init rescales in place, so the amounts written here
    /// are only the base values until the first Init call.
    /// </summary>
    public static readonly RewardItem questComboRewardDay01 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 1, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay02 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 2, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay03 = new RewardItem(150, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay04 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 1, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay05 = new RewardItem(0, 120, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay06 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 2, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay07 = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.Misc_Blueprint, 1);
    public static readonly RewardItem questComboRewardDay08 = new RewardItem(0, 0, 0, 12, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay09 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 2, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay10 = new RewardItem(0, 0, 3, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay11 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 1, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay12 = new RewardItem(200, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay13 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 2, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay14 = new RewardItem(0, 150, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay15 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 2, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay16 = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.Misc_Blueprint, 2);
    public static readonly RewardItem questComboRewardDay17 = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.Room_AntibacterialSoap, 1);
    public static readonly RewardItem questComboRewardDay18 = new RewardItem(0, 0, 0, 0, GiftBoxType.Basic, 2, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay19 = new RewardItem(0, 0, 3, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay20 = new RewardItem(0, 0, 0, 25, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
    public static readonly RewardItem questComboRewardDay21 = new RewardItem(0, 0, 0, 0, GiftBoxType.Super, 1, WarehouseItemType.NONE, 0);


    public static void Init(int playerLevel)
    {
        comboQuestRewards = new List<RewardItem>();
        comboQuestRewards.Add(questComboRewardDay01);
        comboQuestRewards.Add(questComboRewardDay02);
        comboQuestRewards.Add(questComboRewardDay03);
        comboQuestRewards.Add(questComboRewardDay04);
        comboQuestRewards.Add(questComboRewardDay05);
        comboQuestRewards.Add(questComboRewardDay06);
        comboQuestRewards.Add(questComboRewardDay07);
        comboQuestRewards.Add(questComboRewardDay08);
        comboQuestRewards.Add(questComboRewardDay09);
        comboQuestRewards.Add(questComboRewardDay10);
        comboQuestRewards.Add(questComboRewardDay11);
        comboQuestRewards.Add(questComboRewardDay12);
        comboQuestRewards.Add(questComboRewardDay13);
        comboQuestRewards.Add(questComboRewardDay14);
        comboQuestRewards.Add(questComboRewardDay15);
        comboQuestRewards.Add(questComboRewardDay16);
        comboQuestRewards.Add(questComboRewardDay17);
        comboQuestRewards.Add(questComboRewardDay18);
        comboQuestRewards.Add(questComboRewardDay19);
        comboQuestRewards.Add(questComboRewardDay20);
        comboQuestRewards.Add(questComboRewardDay21);

        // Restoring the saved base amounts keeps a second Init from scaling already scaled values:
        // a base of 150 scaled to 600 would otherwise be read next time as 600 percent.
        if (baseExpRewards == null)
        {
            baseExpRewards = new List<int>();
            baseMoneyRewards = new List<int>();
            foreach (RewardItem item in comboQuestRewards)
            {
                // This branch runs only on the first call, so the amounts are captured before any
                // scaling; the casts keep whole numbers only.
                baseExpRewards.Add((int)item.ExpReward);
                baseMoneyRewards.Add((int)item.MoneyReward);
            }
        }
        else
        {
            for (int i = 0; i < comboQuestRewards.Count; i++)
            {
                comboQuestRewards[i].ExpReward = baseExpRewards[i];
                comboQuestRewards[i].MoneyReward = baseMoneyRewards[i];
            }
        }

        SetRealExperienceRewards(playerLevel);
        SetRealMoneyRewards(playerLevel);
    }

    // SetRealRewards updates
    // the experience and the money reward for all the combo quests based on the current player level

    public static void SetRealExperienceRewards(int playerLevel)
    {
        // foreach combo item
        for (int i = 0; i < comboQuestRewards.Count; i++)
        {
            // get only the quest with experience
            if (comboQuestRewards[i].ExpReward > 0)
            {
                //compute the real experience reward (100 is the base)
                float multiplier = comboQuestRewards[i].ExpReward / 100.0f;
                // The level reward is recomputed for each item, so items with the same base can
                // still get different random parts. A base of 150 with a level reward of 400
                // becomes (int)(1.5 * 400) = 600.
                float realExp = multiplier * CalculateExpReward(playerLevel);
                comboQuestRewards[i].ExpReward = ((int)realExp);
            }
        }
    }

    public static void SetRealMoneyRewards(int playerLevel)
    {
        for (int i = 0; i < comboQuestRewards.Count; i++)
        {
            if (comboQuestRewards[i].MoneyReward > 0)
            {
                float multiplier = comboQuestRewards[i].MoneyReward / 100.0f;
                // Same scheme for money: a base of 120 with a level reward of 2800 becomes 1.2 *
                // 2800 = 3360.
                float realMoney = multiplier * CalculateMoneyReward(playerLevel);
                comboQuestRewards[i].MoneyReward = ((int)realMoney);
            }
        }
    }


    private static int CalculateExpReward(int playerLevel)
    {
        // get the total experience required for the current level (starting from 0)
        long expForLastLevel = PlayerProfile.GetExpRequiredForNextLevel(playerLevel - 1);
        long totalExpForLevel = PlayerProfile.GetExpRequiredForNextLevel(playerLevel);

        // Represent the exp. difference between the last level and the current one
        long expDifference = totalExpForLevel - expForLastLevel;

        // The share of the level gap runs from 4 percent at level 12 and below down to 2 percent
        // at level 20. Mathf.Lerp clamps its factor to 0..1, so levels above 20 stay at 2 percent.
        float minPercentage = 0.04f;
        float maxPercentage = 0.02f;
        int minLevel = 12;
        int maxLevel = 20;

        // Calculate the percentage of exp. to get based on the current player level
        float correctionLevel = 0;

        if (playerLevel > minLevel)
        {
            // At level 16 the factor is (16 - 12) / 8 = 0.5, giving a share of 0.03, so a gap of
            // 10000 exp yields 300.
            correctionLevel = (playerLevel - minLevel) / (float)(maxLevel - minLevel);
        }
        float currentPercentage = Mathf.Lerp(minPercentage, maxPercentage, correctionLevel);

        // Apply the correct percentage
        int finalExpFromLevel = (int)(expDifference * currentPercentage);

        // Calculate a random exp. (in the range 100-290)
        int randomExp = UnityEngine.Random.Range(10, 30) * 10;
        // The random part is a multiple of 10, and the next step removes the last digit, rounding
        // down to a multiple of 10: 1234 + 200 = 1434 becomes 1430.
        finalExpFromLevel += randomExp;

        // make the number ending in 10
        finalExpFromLevel -= (finalExpFromLevel % 10);

        return finalExpFromLevel;
    }


    // CalucateMoneyReward Calculate the real Money 
    // Values based on the current player level

    private static int CalculateMoneyReward(int playerLevel)
    {
        // Money is a flat 1000, plus 600 per level from 12 up to 17, plus 1000 per level beyond
        // 17, plus a random 50 to 140.
        int minCoinRewardValue = 1000;

        // Calculate a random coin reward (range 50-140) and (ending by 10)
        int randomCoinReward = UnityEngine.Random.Range(5, 15) * 10;

        int baseLevel = 12;
        int mediumLevel = 17;
        int rangeLevels = mediumLevel - baseLevel;
        // Below level 12 the distance is clamped to 0, so only the flat and random parts remain.
        int distFromBaseLevel = playerLevel - baseLevel;

        if (distFromBaseLevel < 0)
        {
            distFromBaseLevel = 0;
        }

        int moneyRewardBasedOnPlayerLevel = 0;

        // Level 15 adds 3 * 600 = 1800. Level 20 adds 5 * 600 + (8 - 5) * 1000 = 6000, for 7000
        // plus the random part.
        if (playerLevel < mediumLevel)
        {
            moneyRewardBasedOnPlayerLevel = distFromBaseLevel * 600;
        }
        else
        {
            moneyRewardBasedOnPlayerLevel = rangeLevels * 600 + ((distFromBaseLevel - rangeLevels) * 1000);
        }

        return minCoinRewardValue + moneyRewardBasedOnPlayerLevel + randomCoinReward;
    }
}
