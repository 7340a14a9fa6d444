using System;
using UnityEngine;

/// <summary>
/// A countdown between a start and an end date, measured against the game clock (TimeManager.Now).
/// </summary>
public class TimeObject
{
    public DateTime EndTime;
    private DateTime startTime;

    public TimeObject(DateTime start, DateTime end)
    {
        InitTimer(start, end);
    }

    public void InitTimer(DateTime start, DateTime end)
    {
        startTime = start;
        EndTime = end;
    }

    public bool HasFinished
    {
        get { return TimeManager.Now >= EndTime; }
    }

    /// <summary>
    /// Seconds left until EndTime, never below 0.
    /// </summary>
    public float TimeRemaining
    {
        get { return Mathf.Max(0f, (float)(EndTime - TimeManager.Now).TotalSeconds); }
    }

    /// <summary>
    /// Seconds from the start to the end.
    /// </summary>
    public float Duration
    {
        get { return (float)(EndTime - startTime).TotalSeconds; }
    }

    /// <summary>
    /// Part of the duration that has passed, from 0 to 1; 1 for a timer with no duration.
    /// </summary>
    public float TimeElapsedRatio
    {
        get { return Duration <= 0f ? 1f : Mathf.Clamp01(1f - TimeRemaining / Duration); }
    }

    /// <summary>
    /// Moves the end by the given seconds; a negative value speeds the timer up.
    /// </summary>
    public void IncreaseEndTime(float seconds)
    {
        EndTime = EndTime.AddSeconds(seconds);
    }
}
