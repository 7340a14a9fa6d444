/// <summary>
/// The display of an IInstantTimeAction's time (InstantTimeDisplay, or InstantTimeDisplayDummy in tests).
/// </summary>
public interface IInstantTimeDisplay
{
}
