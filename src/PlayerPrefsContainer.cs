using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This class contains the player's one-time flags kept in PlayerPrefs (info dialogs shown, tutorials
/// completed), saved with the hospital so they follow the player to another device.
/// </summary>
public class PlayerPrefsContainer
{
    private static readonly string[] savedFlagKeys =
    {
        PlayerPrefsManager.RepInfoDialogShownKey,
        PlayerPrefsManager.GiftInfoDialogShownKey,
        PlayerPrefsManager.AlertInfoDialogShownKey,
        PlayerPrefsManager.DecorPropsInfoDialogShownKey,
        PlayerPrefsManager.BinPropsInfoDialogShownKey,
        PlayerPrefsManager.GlobalBoosterInfoDialogShownKey,
        PlayerPrefsManager.PaintShopDialogShownKey,
        PlayerPrefsManager.VipTutorialCompletedKey,
        PlayerPrefsManager.BeautyTutorialCompletedKey
    };

    /// <summary>
    /// The keys of the flags that are set.
    /// </summary>
    [JsonProperty("set_flags")]
    public List<string> SetFlags;

    [JsonConstructor]
    public PlayerPrefsContainer()
    { }

    public static PlayerPrefsContainer SavePlayerPrefs()
    {
        PlayerPrefsContainer container = new PlayerPrefsContainer();
        container.SetFlags = new List<string>();
        foreach (string key in savedFlagKeys)
        {
            if (PlayerPrefsManager.GetIsInfoDialogShown(key))
                container.SetFlags.Add(key);
        }
        return container;
    }

    /// <summary>
    /// Sets each saved flag as it was saved.
    /// </summary>
    public void InitPlayerPrefs()
    {
        if (SetFlags == null)
            return;

        foreach (string key in savedFlagKeys)
        {
            PlayerPrefsManager.SetIsInfoDialogShown(key, SetFlags.Contains(key));
        }
    }
}
