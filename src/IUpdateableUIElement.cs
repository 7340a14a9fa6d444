/// <summary>
/// A UI element stepped by UIUpdateManager.
/// </summary>
public interface IUpdateableUIElement
{
    void UpdateStep(float timeDelta);
}
