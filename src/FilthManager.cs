/*
 * Tracks floor filth and bin filth for each grid region in static dictionaries keyed by region id,
 * and decides whether a walking patient soils a cell. Init must run first: it builds a cell set,
 * two bin sets and a timer for each region, and reads the unlock level. A bin moves from
 * FilthyBins to CleaningBins when a cleaner claims it. It leaves CleaningBins when cleaned, or
 * goes back to FilthyBins on cancel. New walk filth is gated by an unlock level, a random roll, a
 * per-region cap and a region timer that AddWalkFilth restarts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FilthManager
{
    private static MonoPoolWrapper<GridCellFilth> FilthObjectsPool;
    /// <summary>
    /// Cells reported filthy, one set per region id; their counts drive the per-region cap in
    /// CanCreateFilthyCellInRegion.
    /// </summary>
    public static Dictionary<int, HashSet<GridCell>> FilthyCells;
    /// <summary>
    /// Bins waiting for a cleaner, per region. PropComparer makes two Prop references with the same
    /// PropType and ItemId count as one bin.
    /// </summary>
    public static Dictionary<int, HashSet<Prop>> FilthyBins;
    /// <summary>
    /// Bins claimed by TryToStartCleaningBin and not yet reported by BinCleaned; the methods below
    /// move a bin between this set and FilthyBins rather than holding it in both.
    /// </summary>
    public static Dictionary<int, HashSet<Prop>> CleaningBins;
    /// <summary>
    /// Per-region cooldown: while a region's timer has not finished, CanCreateFilthyCellInRegion
    /// refuses new walk filth there. Clear leaves this map intact.
    /// </summary>
    public static Dictionary<int, TimeObject> FilthTimers;
    /// <summary>
    /// Stays -1 until Init reads the handyman closet unlock level, so before Init any player level
    /// of -1 or more passes the level check.
    /// </summary>
    private static int filthUnlockLevel = -1;
    private List<Prop> binsToClean;

    /// <summary>
    /// Several lookups below index the maps without a null check, so Init must run before them.
    /// </summary>
    public static void Init()
    {
        InitFilthyCells();
        InitCellFilthPool();
        FilthManager.filthUnlockLevel = RoomDefinition.GetRoomUnlockLevel(RoomType.HandymanCloset);
    }

    /// <summary>
    /// Zeroes Filth or StoredFilth on every tracked cell and bin, then removes every region key, so
    /// the register methods ignore input until Init runs again; FilthTimers and filthUnlockLevel
    /// are kept.
    /// </summary>
    public static void Clear()
    {
        ClearFilthyCells();
        ClearBins(FilthyBins);
        ClearBins(CleaningBins);
        ClearCellFilthPool();
    }

    /// <summary>
    /// In test runs no pool is built, and GetFilthFromPool then returns null. Pooled objects are
    /// hidden on release and shown on reuse by toggling their GameObject.
    /// </summary>
    private static void InitCellFilthPool()
    {
        if (HossimSettings.IsTesting)
        {
            return;
        }
        
        Action<GridCellFilth> setToSleepAction = delegate (GridCellFilth target)
        {
            target.gameObject.SetActive(false);
        };

        Action<GridCellFilth> wakeupAction = delegate (GridCellFilth target)
        {
            target.gameObject.SetActive(true);
        };

        // The pool starts with 20 instances; MonoPoolWrapper adds one more whenever it runs dry.
        int initialCount = 20;

        FilthObjectsPool = new MonoPoolWrapper<GridCellFilth>(ResourcesManager.Instance.CellFilthPrefab, initialCount, setToSleepAction, wakeupAction);
    }

    private static void ClearCellFilthPool()
    {
        if (HossimSettings.IsTesting || FilthObjectsPool == null)
        {
            return;
        }
        FilthObjectsPool.ClearPool();
    }

    /// <summary>
    /// Callers must handle null when the pool was never built.
    /// </summary>
    public static GridCellFilth GetFilthFromPool()
    {
        if (FilthObjectsPool != null)
        {
            return FilthObjectsPool.GetObjectFromPool();
        }

        return null;
    }

    /// <summary>
    /// Creates entries for region ids 0 to GridRegionsCount - 1. Ids outside that range are ignored
    /// by the Became and Cleaned methods, and the getters report 0 or null for them.
    /// </summary>
    private static void InitFilthyCells()
    {
        FilthyCells = new Dictionary<int, HashSet<GridCell>>();
        FilthyBins = new Dictionary<int, HashSet<Prop>>();
        CleaningBins = new Dictionary<int, HashSet<Prop>>();
        FilthTimers = new Dictionary<int, TimeObject>();

        for(int i = 0; i < BlockManager.GridRegionsCount; i++)
        {
            FilthyCells[i] = new HashSet<GridCell>();
            FilthyBins[i] = new HashSet<Prop>(new PropComparer());
            CleaningBins[i] = new HashSet<Prop>(new PropComparer());
            // Each region starts with a finish time of GetFutureDateTime(0), the same zero-hour
            // length that InitFilthTimerForRegion uses.
            FilthTimers[i] = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(0));
        }
    }

    private static void ClearFilthyCells()
    {
        if (FilthyCells == null)
        {
            return;
        }

        foreach (int regionId in FilthyCells.Keys)
        {
            // Walks a copy so the set itself is not enumerated while each cell's Filth is reset.
            var filthyCellList = new List<GridCell>(FilthyCells[regionId]);
            for (int i = filthyCellList.Count - 1; i >= 0; i--)
            {
                GridCell cell = filthyCellList[i];
                if (cell != null)
                {
                    cell.Filth = 0;
                }
            }
        }
        FilthyCells.Clear();
    }

    private static void ClearBins(Dictionary<int, HashSet<Prop>> bins)
    {
        if (bins == null)
        {
            return;
        }

        foreach (int regionId in bins.Keys)
        {
            List<Prop> propsToClean = new List<Prop>(bins[regionId]);
            for (int i = propsToClean.Count - 1; i >= 0; i--)
            {
                Prop bin = propsToClean[i];
                if (bin != null)
                {
                    bin.StoredFilth = 0;
                }
            }
        }
        bins.Clear();
    }

    /// <summary>
    /// The HashSet ignores a repeat, so reporting one cell twice still counts it once.
    /// </summary>
    public static void CellBecameFilthy(GridCell cell)
    {
        if (cell == null || !FilthyCells.ContainsKey(cell.BlockRegion))
        {
            return;
        }

        FilthyCells[cell.BlockRegion].Add(cell);
    }

    /// <summary>
    /// The bin is queued only if it is in neither set, so a bin already claimed by a cleaner is not
    /// queued again while it is being emptied. Its region comes from its centre cell.
    /// </summary>
    public static void BinBecameFilthy(Prop bin)
    {
        if (bin == null || FilthyBins == null || bin.CenterCell == null || !FilthyBins.ContainsKey(bin.CenterCell.BlockRegion))
        {
            return;
        }

        if (!FilthyBins[bin.CenterCell.BlockRegion].Contains(bin) && !CleaningBins[bin.CenterCell.BlockRegion].Contains(bin))
        {
            FilthyBins[bin.CenterCell.BlockRegion].Add(bin);
        }
    }

    /// <summary>
    /// If the region changed, the bin is dropped from both sets of the old region. Then, in its
    /// current region, it is taken out of CleaningBins and added to FilthyBins unless it is already
    /// there. Example: a bin claimed in region 2 and moved to region 3 ends up only in
    /// FilthyBins[3]. Nothing happens unless both regions have sets.
    /// </summary>
    public static void InteractingBinMovedOrActionCancelled(int oldBlockRegion, Prop bin)
    {
        if (bin == null || FilthyBins == null ||
            bin.CenterCell == null || !FilthyBins.ContainsKey(bin.CenterCell.BlockRegion) || !FilthyBins.ContainsKey(oldBlockRegion))
        {
            return;
        }

        if (bin.CenterCell.BlockRegion != oldBlockRegion)
        {
            FilthyBins[oldBlockRegion].Remove(bin);
            CleaningBins[oldBlockRegion].Remove(bin);
        }
        if (!FilthyBins[bin.CenterCell.BlockRegion].Contains(bin))
        {
            if (CleaningBins[bin.CenterCell.BlockRegion].Contains(bin))
            {
                CleaningBins[bin.CenterCell.BlockRegion].Remove(bin);
            }
            FilthyBins[bin.CenterCell.BlockRegion].Add(bin);
        }
    }

    public static void CellCleaned(GridCell cell)
    {
        if (cell == null || !FilthyCells.ContainsKey(cell.BlockRegion))
        {
            return;
        }

        FilthyCells[cell.BlockRegion].Remove(cell);
    }

    /// <summary>
    /// Claims a bin for one cleaner: the first call moves it to CleaningBins and returns true, and
    /// a second call returns false because the bin is no longer waiting. The bin, its centre cell
    /// and its region entry must exist, because these lookups are unguarded.
    /// </summary>
    public static bool TryToStartCleaningBin(Prop bin)
    {
        if (FilthyBins[bin.CenterCell.BlockRegion].Contains(bin) && !CleaningBins[bin.CenterCell.BlockRegion].Contains(bin))
        {
            FilthyBins[bin.CenterCell.BlockRegion].Remove(bin);
            CleaningBins[bin.CenterCell.BlockRegion].Add(bin);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The bin is not re-queued here; it waits until BinBecameFilthy is called again.
    /// </summary>
    public static void BinCleaned(Prop bin)
    {
        if (bin == null || !CleaningBins.ContainsKey(bin.CenterCell.BlockRegion))
        {
            return;
        }

        CleaningBins[bin.CenterCell.BlockRegion].Remove(bin);
    }

    public static int GetFilthyCellsCountInRegion(int regionId)
    {
        if (!FilthyCells.ContainsKey(regionId))
        {
            return 0;
        }
        return FilthyCells[regionId].Count;
    }

    public static int GetFilthyBinsCountInRegion(int regionId)
    {
        if (!FilthyBins.ContainsKey(regionId))
        {
            return 0;
        }
        return FilthyBins[regionId].Count;
    }

    /// <summary>
    /// Scans for the waiting bin that CanBeEmptied allows and that holds the most StoredFilth.
    /// Returns null for an unknown region, an empty set, or a set with no emptiable bin.
    /// </summary>
    public static Prop GetFilthiestBinInRegion(int regionId)
    {
        if (!FilthyBins.ContainsKey(regionId))
        {
            return null;
        }
        // Starting below 0 lets a bin holding 0 filth still be chosen; because the comparison is
        // strict, a tie keeps the first bin met in set order.
        int maxFilth = -1;
        Prop filthiestBin = null;
        foreach (Prop bin in FilthyBins[regionId])
        {
            if (bin.CanBeEmptied() && bin.StoredFilth > maxFilth)
            {
                filthiestBin = bin;
                maxFilth = bin.StoredFilth;
            }
        }
        return filthiestBin;
    }

    /// <summary>
    /// Returns the stored TimeObject reference, so a later reset of an existing timer by
    /// InitFilthTimerForRegion is seen through it.
    /// </summary>
    public static TimeObject GetFilthTimerForRegion(int regionId)
    {
        if (!FilthTimers.ContainsKey(regionId))
        {
            return null;
        }

        return FilthTimers[regionId];
    }

    public static int GetCellFilthPlayerUnlockLevel()
    {
        return FilthManager.filthUnlockLevel;
    }

    /// <summary>
    /// The cap is 1000 below level 4, 1500 above level 18, and linear in between. Example: level 11
    /// gives (11 - 4) / 14 = 0.5, and Lerp(1000, 1500, 0.5) = 1250. Level 4 gives 1000 and level 18
    /// gives 1500.
    /// </summary>
    public static int GetMaxFilthyCellsPerRegion(int playerLevel)
    {
        int lowLimit = 1000;
        int highLimit = 1500;

        if (playerLevel < 4)
        {
            return lowLimit;
        }

        if (playerLevel > 18)
        {
            return highLimit;
        }

        // The cast makes this a fractional ratio; integer division would give 0 for every level
        // from 4 to 17.
        float percent = (float)(playerLevel - 4) / 14;
        return (int)Mathf.Lerp(lowLimit, highLimit, percent);
    }

    /// <summary>
    /// Returns true when the step produced filth, whether it went into a bin or onto the cell.
    /// </summary>
    public static bool PatientWalkedOverCell(Patient patient, GridCell cell)
    {
        if (patient == null || cell == null)
        {
            return false;
        }

        if (!CanPatientMakeCellFilthy(patient, cell))
        {
            return false;
        }

        // AddFilthToBin gets the amount first; only when it returns false does the amount land on
        // the cell.
        if (!cell.AddFilthToBin(GetWalkFilthAmount(cell)))
        {
            AddWalkFilth(cell);
        }

        return true;
    }

    /// <summary>
    /// Adds the walk amount to the cell and restarts the region timer that
    /// CanCreateFilthyCellInRegion checks.
    /// </summary>
    public static void AddWalkFilth(GridCell cell)
    {
        if (cell == null)
        {
            return;
        }

        cell.Filth += GetWalkFilthAmount(cell);
        InitFilthTimerForRegion(cell.BlockRegion);
    }

    /// <summary>
    /// Cheap state checks come first, then the random roll, then the per-region cap and timer; any
    /// failing check returns false.
    /// </summary>
    public static bool CanPatientMakeCellFilthy(Patient patient, GridCell cell)
    {
        if (patient == null || cell == null)
        {
            return false;
        }

        if (!IsCellFilthEnabled())
        {
            return false;
        }

        if (!cell.CanGetFilthy)
        {
            return false;
        }

        if (Time.time < cell.FilthProtectedTime)
        {
            return false;
        }

        if (!patient.HasBeenAdmitted() || patient.CurrentPatientState == Patient.PatientState.Leaving)
        {
            return false;
        }

        // Random.value lies in [0, 1], and the step soils the cell when the roll does not exceed
        // the chance, so a chance of 0.25 passes about a quarter of rolls.
        float value = UnityEngine.Random.value;
        float chanceToFilthy = GetWalkFilthChance(cell);
        if (value > chanceToFilthy)
        {
            return false;
        }

        if (!CanCreateFilthyCellInRegion(cell.BlockRegion))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when the region is below its level-based cap and its timer is missing or finished.
    /// Example: at level 11, a region holding 1250 filthy cells is full.
    /// </summary>
    public static bool CanCreateFilthyCellInRegion(int regionId)
    {
        int currentFilthyCells = GetFilthyCellsCountInRegion(regionId);
        int maxFilthyCells = GetMaxFilthyCellsPerRegion(PlayerProfile.CurrentPlayer.Level);
        if (currentFilthyCells >= maxFilthyCells)
        {
            return false;
        }

        var filthTimer = GetFilthTimerForRegion(regionId);
        if (filthTimer != null && !filthTimer.HasFinished)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reuses an existing timer object, so references already handed out see the new start and
    /// finish times. Otherwise it creates one, which also covers a region id that Init never added.
    /// </summary>
    private static void InitFilthTimerForRegion(int regionId)
    {
        float timerHours = 0f;
        DateTime finishTime = TimeManager.GetFutureDateTime(timerHours);

        if (FilthTimers.ContainsKey(regionId) && FilthTimers[regionId] != null)
        {
            FilthTimers[regionId].InitTimer(TimeManager.Now, finishTime);
        } else
        {
            FilthTimers[regionId] = new TimeObject(TimeManager.Now, finishTime);
        }
    }

    public static bool IsCellFilthEnabled()
    {
        if (!TutorialActionManager.IsCellFilthEnabled())
        {
            return false;
        }

        int filthUnlockLevelNumber = GetCellFilthPlayerUnlockLevel();
        if (PlayerProfile.CurrentPlayer.Level < filthUnlockLevelNumber)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The chance falls linearly as FilthModifier nears MaxCellFilthModifier, but never below a
    /// quarter of PatientWalkFilthChance. Example with a maximum of 0.2: a modifier at half its
    /// maximum gives 0.5 * 0.2 = 0.1. At or above its maximum the result is 0 or less and is raised
    /// to 0.05.
    /// </summary>
    public static float GetWalkFilthChance(GridCell cell)
    {
        if (cell == null || !cell.CanGetFilthy)
        {
            return 0f;
        }
        float maxChance = HossimSettings.PatientWalkFilthChance;
        float minChance = maxChance / 4;
        float cellFilthModifier = (float)cell.FilthModifier / (float)HossimSettings.MaxCellFilthModifier;
        float chance = (1f - cellFilthModifier) * maxChance;
        return Mathf.Max(chance, minChance);
    }

    /// <summary>
    /// This uses the same scaling as GetWalkFilthChance, with a floor of half the maximum. The
    /// scaled value is truncated before the floor is applied, and the floor is truncated at the
    /// end. Example with a maximum of 7: a modifier of 0 gives 7, and a modifier at its maximum
    /// gives 0, raised to 3.5 and returned as 3.
    /// </summary>
    public static int GetWalkFilthAmount(GridCell cell)
    {
        if (cell == null || !cell.CanGetFilthy)
        {
            return 0;
        }
        float maxAmount = HossimSettings.PatientWalkFilthAmount;
        float minAmount = maxAmount / 2;
        float cellFilthModifier = (float)cell.FilthModifier / (float)HossimSettings.MaxCellFilthModifier;
        int amount = (int)((1f - cellFilthModifier) * maxAmount);
        return (int)Mathf.Max(amount, minAmount);
    }

    /// <summary>
    /// Sets up to PatientDeathFilthyCells shuffled neighbours to MaxCellFilth. Cells that cannot
    /// get filthy are skipped without using up the count. The enable check, region cap and timer
    /// used for walk filth are not consulted here.
    /// </summary>
    public static void CreateDeathFilth(GridCell centerCell)
    {
        if (centerCell == null)
        {
            return;
        }

        int filthyCellsCount = HossimSettings.PatientDeathFilthyCells;

        var notAdjacentNeighbours = centerCell.GetCellNeighbours(true);
        // Shuffling makes the chosen cells random rather than the first ones in neighbour order.
        notAdjacentNeighbours.Shuffle();
        for (int i = 0; i < notAdjacentNeighbours.Count && filthyCellsCount > 0; i++)
        {
            var cell = notAdjacentNeighbours[i];
            if (cell != null && cell.CanGetFilthy)
            {
                filthyCellsCount--;
                cell.Filth = HossimSettings.MaxCellFilth;
            }
        }
    }
}
