using System.Collections.Generic;

// The daily login streak rewards, one a day (day 0 = the first day of the streak): the day rewards
// of LoginRewardDefinition, whose coin and experience rewards are scaled to the player's level once.
public class DailyLoginRewardDefinition
{
    public static int GetRewardsCount()
    {
        return GetRewards().Count;
    }

    public static RewardItem GetStreakReward(int day)
    {
        List<RewardItem> rewards = GetRewards();
        if (day < 0 || day >= rewards.Count)
        {
            return null;
        }
        return rewards[day];
    }

    private static List<RewardItem> GetRewards()
    {
        if (LoginRewardDefinition.comboQuestRewards == null)
        {
            LoginRewardDefinition.Init(PlayerProfile.CurrentPlayer.Level);
        }
        return LoginRewardDefinition.comboQuestRewards;
    }
}
