/*
 * Staff actions behind the staff panels' buttons.
 */
using System;

public static class StaffUIHelpers
{
    /// <summary>
    /// Asks the player to confirm; on confirm the staff member leaves their room and walks out of
    /// the hospital, then onFired runs.
    /// </summary>
    public static void FireButtonClicked(Staff staff, Action onFired)
    {
        if (staff == null)
        {
            return;
        }

        string title = LocalizationManager.GetText("STAFF_FIRE_TITLE_TEXT");
        string info = string.Format(LocalizationManager.GetText("STAFF_FIRE_INFO_TEXT"), staff.Name);
        Action onConfirm = () =>
        {
            staff.LeaveRoomAndHospital();
            if (onFired != null)
            {
                onFired();
            }
        };
        GenericOptionDialog.ShowDialog(title, info, onConfirm, null);
    }

    /// <summary>Sends a working staff member to rest, or a resting one back to work (costing happiness).</summary>
    public static void RestButtonClicked(Staff staff)
    {
        if (staff == null)
        {
            return;
        }

        if (staff.IsResting)
        {
            staff.ForceBackToWork();
        }
        else
        {
            staff.ForceRest();
        }
    }
}
