/*
 * Plain settings object for one notification: its id, the delay before it appears, the title,
 * message and ticker texts, the small and large icons with the small icon's color, and flags for
 * sound, vibration and light. It holds no logic; callers fill the public fields.
 */
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Parameters for notification
    /// </summary>
    public class NotificationParams
    {
        /// <summary>
        /// Id of notification
        /// </summary>
        public int Id;

        /// <summary>
        /// Delay before notification will be appeared in status bar
        /// </summary>
        public System.TimeSpan Delay;

        /// <summary>
        /// Notification title
        /// </summary>
        public string Title;

        /// <summary>
        /// Small information message
        /// </summary>
        public string Message;

        /// <summary>
        /// Notification message that will be appeared in status bar
        /// </summary>
        public string Ticker;

        /// <summary>
        /// Notification small icon. Only icons from res-folder with small letters and numbers can be used.
        /// See also: SETTING SMALL AND LARGE ICONS SECTION from README_en.txt
        /// </summary>
        public NotificationIcon SmallIcon;

        /// <summary>
        /// Small icon background color
        /// </summary>
        public Color SmallIconColor;

        /// <summary>
        /// Notification large icon. Url can be used.
        /// See also: SETTING SMALL AND LARGE ICONS SECTION from README_en.txt
        /// </summary>
        public string LargeIcon;
        /// <summary>
        /// Sound, vibration and light are on unless the caller turns them off.
        /// </summary>
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
    }
}
