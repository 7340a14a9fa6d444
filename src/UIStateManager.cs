/*
 * Holds the global UI display mode in a static field; the world UI shown here appears only while
 * it is None.
 */
using UnityEngine;
using DG.Tweening;

public class UIStateManager
{
    private static UIDisplayMode displayMode = UIDisplayMode.None;

    #region Properties
    public static UIDisplayMode DisplayMode
    {
        get { return displayMode; }
        set { displayMode = value; }
    }
    #endregion
}
