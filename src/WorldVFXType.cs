// Effects shown in the game world: particle effects, then floating texts.
public enum WorldVFXType
{
    StarBlueBlast,
    StarBurstGreen,
    PatientHeal,
    SmokePoof,
    DeathSmokePoof,
    PatientBoosterNegative,
    PatientBoosterPositive,
    StarPoof,
    WorldSpriteUp,
    FireworksLarge,
    WorldMoneyStringUp,
    WorldExpStringUp,
    WorldHappinessUp,
    WorldEnergyLossUp,
    WorldHealthUp
}
