// One step of an achievement: its platform (Google Play / Game Center) id and the progress that unlocks it.
public class AchievementLevel
{
    public string Id;
    public int TargetAmount;

    public AchievementLevel(string id, int targetAmount)
    {
        Id = id;
        TargetAmount = targetAmount;
    }
}
