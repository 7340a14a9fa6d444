/*
 * Reward-video button for a room that is being upgraded. Its label is only the time one video
 * removes. A completed video pulls the upgrade timer's end earlier by that amount, refreshes the
 * upgrade panel and sends an analytics event. Its title uses the shared localized template without
 * the play-video icon that the base inserts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AlleTro.Analytics;

public class RoomUpgradeVideoActionButton : RewardVideoActionButton
{
    private Room GetCurrentRoom()
    {
        var currentRoom = GameController.Instance.CurrentRoom;
        // A room counts only when it is flagged as being upgraded and has an upgrade timer.
        // Otherwise the speed-up is zero and completion does nothing.
        if (currentRoom == null || !currentRoom.IsBeingUpgraded || currentRoom.UpgradeTimer == null)
        {
            return null;
        }
        return currentRoom;
    }

    public int GetSpeedUpSeconds()
    {
        var currentRoom = this.GetCurrentRoom();
        if (currentRoom == null)
        {
            return 0;
        }

        // The cut depends on the room's current Level, not on the time left on the timer.
        float requiredTime = RoomManager.GetRoomUpgradeTime(currentRoom.Level);
        int seconds = RoomManager.GetInstantUpgradeTimeForDiamonds(requiredTime, 2);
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
        var rvButtonLabel = StringUtil.GetTimeString(GetSpeedUpSeconds(), false);
        return rvButtonLabel;
    }

    protected override void OnVideoComplete()
    {
        var room = this.GetCurrentRoom();
        if (room == null)
        {
            return;
        }
        var seconds = GetSpeedUpSeconds();
        // A negative amount moves the end time earlier.
        room.UpgradeTimer.IncreaseEndTime(-seconds);
        // The upgrade panel is refreshed only when a UIController exists, so it shows the
        // shortened timer.
        if (UIController.Instance != null)
        {
            UIController.Instance.RoomUpgradeUIController.Refresh();
        }

        AnalyticsManager.SendAlleTroRVEvent("Construction", "RoomUpgrade", "Time", seconds.ToString());
    }

    protected override void RefreshButtonTitleLabel()
    {
        if (this.ButtonTitleLabel == null)
        {
            return;
        }

        var localizedString = LocalizationManager.GetText("RV_WATCH_AD_TITLE_TEXT");
        // An empty string fills the slot where the base passes the play-video icon.
        var newString = string.Format(localizedString, string.Empty);
        this.ButtonTitleLabel.text = newString;
    }
}
