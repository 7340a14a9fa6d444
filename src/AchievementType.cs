// The achievements, each followed by an achievement quest chain.
public enum AchievementType
{
    CurePatients,
    CureSpecialRequestPatients,
    CureVipPatients,
    DiagnosePatients,
    BuildGPs,
    BuildLabs,
    PlaceBenches,
    VendingMachineCoins,
    ExpandHospital,
    OpenBox,
    HireStaff,
    EquipRooms,
    EquipStaff
}
