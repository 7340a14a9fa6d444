// The reward icons that fly to the UI when a reward is claimed.
public enum ClaimVFXType
{
    Coin,
    Heart,
    Diamond,
    Star,
    RoomStorage
}
