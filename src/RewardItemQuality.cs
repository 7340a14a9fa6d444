// How rare a reward is.
public enum RewardItemQuality
{
    Regular,
    Rare
}
