/// <summary>
/// Unlocked whenever play is not local, and always in the editor.
/// </summary>
public class OnlinePlayUIElement : LockedUIElement
{
    public override bool IsUnlocked()
    {
        return !GameStateManager.LocalPlay || UnityEngine.Application.isEditor;
    }
}
