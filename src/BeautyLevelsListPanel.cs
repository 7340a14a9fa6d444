/// <summary>
/// List of all hospital beauty levels. UISingletonManager holds its prefab; nothing in the game
/// opens it (the beauty bar that would lead to the beauty dialog stays hidden).
/// </summary>
public class BeautyLevelsListPanel : UISingleton<BeautyLevelsListPanel>
{
}
