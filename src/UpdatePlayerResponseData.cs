/*
 * Maps the player field of an update-player reply onto a PlayerContainer.
 */
using Newtonsoft.Json;

public class UpdatePlayerResponseData
{
    [JsonProperty("player")]
    public PlayerContainer Player;
}
