/*
 * Holds the name errors the server returns under "player_name". GetNameError reduces them to a
 * single string for the name dialog.
 */
using Newtonsoft.Json;
/// <summary>
/// Class <c>NameChangeResponseData</c> is a response data containing
/// the error messages related to the player name.
/// </summary>
public class NameChangeResponseData {

    /// Should be viewed as
    /// <pre>
    ///     public string PlayerName;
    /// </pre>
    /// because in case of an error, only the name-related errors are included
    /// <see cref="GetNameError"/> on how to get a single displayable error for
    /// the player name.
    [JsonProperty("player_name")]
    public string[] PlayerNameError;

    /// Name change response data constructor.
    public NameChangeResponseData() {
        // default constructor
    }

    public string GetNameError() {
        // Returns the first message only. For example, ["too short", "taken"] gives "too short",
        // while null or an empty array gives an empty string.
        if (PlayerNameError != null && PlayerNameError.Length > 0) {
            return PlayerNameError[0];
        }
        return string.Empty;
    }
}
