/*
 * An IInstantTimeDisplay whose every member does nothing.
 */
using UnityEngine;

public class InstantTimeDisplayDummy : IInstantTimeDisplay
{
    public void Init(IInstantTimeAction actionObject)
    {
    }

    public void SetDisplayIcon(Sprite icon)
    {
    }

    public void Delete()
    {
    }
}
