using System.Collections.Generic;
using UnityEngine;

public class DailyLoginManager {

    private static DailyLoginManager instance = null;

    public int DailyStreakLength;
    public int LastStreakDayOfYear;
    public List<int> JokersUsed;
    
    public bool IsRewardAvailableForClaiming;

    public DailyLoginManager () {
        DailyStreakLength = 0;
        LastStreakDayOfYear = 0;
        JokersUsed = new List<int> ();
    }

    public static DailyLoginManager Instance {
        get {
            if (instance == null) {
                instance = new DailyLoginManager ();
            }
            return instance;
        }
    }
    
    public void CheckDailyStreak () {

        if (GameStateManager.IsVisitingHospital) {
            return;
        }

        var time = TimeManager.Now;
        var dayOfYear = time.DayOfYear;

        if (DailyStreakLength == 0 && LastStreakDayOfYear == 0) {
            LastStreakDayOfYear = dayOfYear;
            IsRewardAvailableForClaiming = false;
            return;
        }
        
        if (LastStreakDayOfYear == dayOfYear) {
            return;
        }

        //Check if it's a consecutive day (first day of year is special case and should only be counted as consecutive if previous day was the last day of year (365 or 366 -> leap year)
        if (dayOfYear == LastStreakDayOfYear + 1 || (((LastStreakDayOfYear == 365 || LastStreakDayOfYear == 366) && dayOfYear == 1))) {
            IncreaseStreakLength ();
        } else {
            CheckSkippedDaysAndJokers (dayOfYear);
        }

        LastStreakDayOfYear = dayOfYear;
        IsRewardAvailableForClaiming = true;
    }

    /// <summary>
    /// Checks if the player has enough jokers to cover skipped days. If so, the difference amount is added to the login streak.
    /// </summary>
    /// <param name="dayOfYear"></param>
    private void CheckSkippedDaysAndJokers (int dayOfYear) {
        int daysDif = dayOfYear - LastStreakDayOfYear;
        
        //Fix for the next year, when the days difference goes below zero.
        if (daysDif < 0) {
            daysDif += System.DateTime.IsLeapYear (TimeManager.Now.Year - 1) ? 366 : 365;
        }
        
        //Exclude the previous day, because we handle the previous day separately if it doesn't match with the previous day happening today.
        int nonStreakedDaysDif = daysDif - 1;
        int availableJokers = AvailableJokersCount ();

        //If the player has enough jokers to cover skipped days, the difference amount is added to the login streak.
        if (nonStreakedDaysDif <= availableJokers) {
            for (int i = 0; i < nonStreakedDaysDif; i++) {
                JokersUsed.Add (DailyStreakLength + i + 1);
            }
            IncreaseStreakLength (daysDif);
        } else {
            ResetStreak ();
        }
    }

    public int AvailableJokersCount () {
        return Mathf.Max (HossimSettings.Jokers_max_available - JokersUsed.Count, 0);
    }

    public bool IsJokerUsed (int dayIndex) {
        return JokersUsed != null && JokersUsed.Contains (dayIndex);
    }

    private void ResetStreak () {
        DailyStreakLength = 1;
        JokersUsed.Clear ();
    }

    private void IncreaseStreakLength (int amount = 1) {
        DailyStreakLength += amount;

        if (DailyStreakLength > DailyLoginRewardDefinition.GetRewardsCount ()) {
            ResetStreak ();
        }
    }

    public void RewardIsClaimed () {
        IsRewardAvailableForClaiming = false;
        AnalyticsManager.DailyRewardClaimed (DailyStreakLength);
    }

    public int RewardDaysLeft () {
        return DailyLoginRewardDefinition.GetRewardsCount () - DailyStreakLength;
    }
}
