/*
 * Holds server-sent, time-limited content and answers whether a prop, wall paint or floor is
 * currently offered and for how long. In online play in the player's own hospital,
 * GameLoadingFinished asks the server for this content. UpdateTimedContent appends each container
 * still available, and UpdateStep removes null or expired ones. Every query scans the list from
 * the end and checks IsAvailable again, so entries that expired since the last removal are
 * ignored. The remaining-time queries return the latest end among all matching containers.
 */
using System;
using System.Collections.Generic;

public class TimedContentManager 
{
    private static TimedContentManager instance = null;
    public List<TimedContentContainer> TimedContent;

    public TimedContentManager() 
    {
        TimedContent = new List<TimedContentContainer>();
    }

    public static TimedContentManager Instance 
    {
        get 
        {
            if (instance == null) 
            {
                instance = new TimedContentManager();
            }

            return instance;
        }
    }

    public void GameLoadingFinished() 
    {
        if (GameStateManager.LocalPlay || GameStateManager.IsVisitingHospital) 
        {
            return;
        }

        ServerCommunicator.Instance.RequestTimedContentInfo();
    }

    public void Clear() 
    {
        TimedContent.Clear();
    }

    /// <summary>
    /// A null response is ignored. Stored entries are kept and new ones appended, so a container
    /// sent twice is stored twice.
    /// </summary>
    public void UpdateTimedContent(GetTimedContentResponseData respData)
    {
        if (respData == null) 
        {
            return;
        }

        for (int i = 0; i < respData.TimedContent.Length; i++) 
        {
            AddTimedContent(respData.TimedContent[i]);
        }
    }

    public void AddTimedContent(TimedContentContainer container)
    {
        // Null or already expired containers are never added.
        if (container != null && container.IsAvailable()) 
        {
            TimedContent.Add(container);
        }
    }

    public void UpdateStep() 
    {
        // Runs backwards, so RemoveAt never shifts an entry that has not yet been checked.
        for (int i = TimedContent.Count - 1; i >= 0; i--) 
        {
            if (TimedContent[i] == null || !TimedContent[i].IsAvailable()) 
            {
                TimedContent.RemoveAt(i);
            }
        }
    }

    public bool IsPropAvailable(PropType propType, int variation) 
    {
        for (int i = TimedContent.Count - 1; i >= 0; i--) 
        {
            var container = TimedContent[i];
            // True at the first match. Null ContentData or Props counts as no match here.
            if (container != null && container.IsAvailable() && container.ContentData != null && container.ContentData.Props != null && container.ContentData.IsPropContained(propType, variation)) 
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when nothing matches. For example, two matching containers ending 600 and 3600
    /// seconds from now give 3600.
    /// </summary>
    public float GetMaxRemainingPropTime(PropType propType, int variation) 
    {
        float maxSeconds = 0f;
        for (int i = TimedContent.Count - 1; i >= 0; i--) 
        {
            var container = TimedContent[i];
            if (container != null && container.IsAvailable() && container.ContentData.IsPropContained(propType, variation)) 
            {
                maxSeconds = Math.Max(maxSeconds, (float)TimeManager.GetSecondsUntil(container.EndDate));
            }
        }
        return maxSeconds;
    }

    /// <summary>
    /// True as soon as one available container offers this outer wall paint.
    /// </summary>
    public bool IsOuterWallAvailable(OuterWallPaintType wallType) 
    {
        for (int i = TimedContent.Count - 1; i >= 0; i--) 
        {
            var container = TimedContent[i];
            if (container != null && container.IsAvailable() && container.ContentData.IsOuterWallContained(wallType)) 
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same scan as GetMaxRemainingPropTime, for outer wall paint.
    /// </summary>
    public float GetMaxRemainingOuterWallTime(OuterWallPaintType wallType) 
    {
        float maxSeconds = 0f;
        for (int i = TimedContent.Count - 1; i >= 0; i--) 
        {
            var container = TimedContent[i];
            if (container != null && container.IsAvailable() && container.ContentData.IsOuterWallContained(wallType)) 
            {
                maxSeconds = Math.Max(maxSeconds, (float)TimeManager.GetSecondsUntil(container.EndDate));
            }
        }
        return maxSeconds;
    }

    /// <summary>
    /// True as soon as one available container offers this inner wall paint.
    /// </summary>
    public bool IsInnerWallAvailable(InnerWallPaintType wallType) 
    {
        for (int i = TimedContent.Count - 1; i >= 0; i--) 
        {
            var container = TimedContent[i];
            if (container != null && container.IsAvailable() && container.ContentData.IsInnerWallContained(wallType)) 
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Latest end in seconds among containers offering this inner wall paint; 0 if none.
    /// </summary>
    public float GetMaxRemainingInnerWallTime(InnerWallPaintType wallType) 
    {
        float maxSeconds = 0f;
        for (int i = TimedContent.Count - 1; i >= 0; i--) 
        {
            var container = TimedContent[i];
            if (container != null && container.IsAvailable() && container.ContentData.IsInnerWallContained(wallType)) 
            {
                maxSeconds = Math.Max(maxSeconds, (float)TimeManager.GetSecondsUntil(container.EndDate));
            }
        }
        return maxSeconds;
    }

    /// <summary>
    /// True as soon as one available container offers this floor paint.
    /// </summary>
    public bool IsFloorAvailable(FloorPaintType floorType)
    {
        for (int i = TimedContent.Count - 1; i >= 0; i--)
        {
            var container = TimedContent[i];
            if (container != null && container.IsAvailable() && container.ContentData.IsFloorContained(floorType))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Latest end in seconds among containers offering this floor paint; 0 if none.
    /// </summary>
    public float GetMaxRemainingFloorTime(FloorPaintType floorType)
    {
        float maxSeconds = 0f;
        for (int i = TimedContent.Count - 1; i >= 0; i--)
        {
            var container = TimedContent[i];
            if (container != null && container.IsAvailable() && container.ContentData.IsFloorContained(floorType))
            {
                maxSeconds = Math.Max(maxSeconds, (float)TimeManager.GetSecondsUntil(container.EndDate));
            }
        }
        return maxSeconds;
    }
}
