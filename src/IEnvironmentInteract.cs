/// <summary>
/// A piece of the hospital's surroundings the player can interact with (e.g. TreeAnimation).
/// </summary>
public interface IEnvironmentInteract
{
}
