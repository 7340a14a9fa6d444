/*
 * Builds each achievement type's levels once, in a static table keyed by type, with every level id
 * made from the enum name and the level's 1-based position. GetDefinition looks a type up and
 * yields null for a type missing from the table. GetAchievementTypeAndIndex does the reverse,
 * turning an id back into its type and zero-based level index by scanning every level of every
 * entry.
 */
using System;
using System.Collections.Generic;

// The achievements: each type has levels of rising targets, with ids "achievement_<type>_<n>" (n from 1).
public class AchievementDefinition
{
    public AchievementLevel[] AchievementLevels;

    public AchievementDefinition(AchievementType type, params int[] targetAmounts)
    {
        // One level per target, in the order given, so level index i holds targetAmounts[i]; no
        // targets gives an empty array.
        AchievementLevels = new AchievementLevel[targetAmounts.Length];
        for (int i = 0; i < targetAmounts.Length; i++)
        {
            // Enum ToString yields the member name, so CurePatients at i = 0 gets
            // "achievement_CurePatients_1" with target 10.
            AchievementLevels[i] = new AchievementLevel("achievement_" + type + "_" + (i + 1), targetAmounts[i]);
        }
    }

    /// <summary>
    /// Each key is written out again as the constructor argument; the two must match, or the ids
    /// would name a different type than the key they sit under.
    /// </summary>
    public static Dictionary<AchievementType, AchievementDefinition> AchievementsDefinitions = new Dictionary<AchievementType, AchievementDefinition>()
    {
        { AchievementType.CurePatients, new AchievementDefinition(AchievementType.CurePatients, 10, 50, 200, 500, 1000) },
        { AchievementType.CureSpecialRequestPatients, new AchievementDefinition(AchievementType.CureSpecialRequestPatients, 5, 25, 100) },
        { AchievementType.CureVipPatients, new AchievementDefinition(AchievementType.CureVipPatients, 1, 10, 50) },
        { AchievementType.DiagnosePatients, new AchievementDefinition(AchievementType.DiagnosePatients, 10, 50, 200, 500) },
        { AchievementType.BuildGPs, new AchievementDefinition(AchievementType.BuildGPs, 1, 3, 5) },
        { AchievementType.BuildLabs, new AchievementDefinition(AchievementType.BuildLabs, 1, 3, 5) },
        { AchievementType.PlaceBenches, new AchievementDefinition(AchievementType.PlaceBenches, 5, 15, 30) },
        { AchievementType.VendingMachineCoins, new AchievementDefinition(AchievementType.VendingMachineCoins, 500, 5000, 25000) },
        { AchievementType.ExpandHospital, new AchievementDefinition(AchievementType.ExpandHospital, 1, 5, 10) },
        { AchievementType.OpenBox, new AchievementDefinition(AchievementType.OpenBox, 5, 25, 100) },
        { AchievementType.HireStaff, new AchievementDefinition(AchievementType.HireStaff, 3, 10, 25) },
        { AchievementType.EquipRooms, new AchievementDefinition(AchievementType.EquipRooms, 1, 10, 30) },
        { AchievementType.EquipStaff, new AchievementDefinition(AchievementType.EquipStaff, 1, 10, 30) },
    };

    public static AchievementDefinition GetDefinition(AchievementType type)
    {
        AchievementDefinition definition;
        // On a miss TryGetValue leaves definition null, and that null is returned.
        AchievementsDefinitions.TryGetValue(type, out definition);
        return definition;
    }

    // the achievement and level index an id belongs to; index -1 for an unknown id
    public static Tuple<AchievementType, int> GetAchievementTypeAndIndex(string id)
    {
        // A linear search over all levels; the first matching id wins.
        foreach (KeyValuePair<AchievementType, AchievementDefinition> entry in AchievementsDefinitions)
        {
            for (int i = 0; i < entry.Value.AchievementLevels.Length; i++)
            {
                if (entry.Value.AchievementLevels[i].Id == id)
                {
                    return Tuple.Create(entry.Key, i);
                }
            }
        }
        // The default type is the enum's first member, CurePatients, so callers must test the
        // index for -1, not the type.
        return Tuple.Create(default(AchievementType), -1);
    }
}
