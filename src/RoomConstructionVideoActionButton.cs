/*
 * Reward-video button for a room under construction. Its label is a play-video icon and the time
 * one video removes. A completed video moves the construction timer's end earlier by that amount
 * and sends an analytics event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using AlleTro.Analytics;

public class RoomConstructionVideoActionButton : RewardVideoActionButton
{
    /// <summary>
    /// Returns the current room only while its construction timer exists and has not finished.
    /// Otherwise it returns null, so the label shows zero and completion does nothing.
    /// </summary>
    private Room GetConstructionSite()
    {
        var currentRoom = GameController.Instance.CurrentRoom;
        if (currentRoom == null || currentRoom.ConstructionTimer == null || currentRoom.ConstructionTimer.HasFinished)
        {
            return null;
        }
        return currentRoom;
    }

    public int GetSpeedUpSeconds()
    {
        var currentRoom = this.GetConstructionSite();
        if (currentRoom == null)
        {
            return 0;
        }

        // The cut is based on the full construction time for the room type, not on the time
        // remaining.
        float requiredTime = RoomManager.GetRoomConstructionTime(currentRoom.RoomType);
        int seconds = RoomManager.GetInstantConstructionTimeForDiamonds(requiredTime, 2);
        return seconds;
    }

    public override void FixedUpdate()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        base.FixedUpdate();
        this.RefreshButtonLabel();
    }

    protected override string GetButtonLabelText()
    {
        var rvTimeText = StringUtil.GetTimeString(GetSpeedUpSeconds(), false);
        var rvButtonLabel = UIUtil.GetInlineIcon(UIUtil.IconType.PlayVideo) + " " + rvTimeText;
        return rvButtonLabel;
    }

    protected override void OnVideoComplete()
    {
        // Re-checked at completion because the timer may have finished, or the current room
        // changed, while the video played.
        var room = this.GetConstructionSite();
        if (room == null)
        {
            return;
        }
        var seconds = GetSpeedUpSeconds();
        // A negative value makes IncreaseEndTime bring the end time earlier.
        room.ConstructionTimer.IncreaseEndTime(-seconds);

        AnalyticsManager.SendAlleTroRVEvent("Construction", "RoomConstruction", "Time", seconds.ToString());
    }
}
