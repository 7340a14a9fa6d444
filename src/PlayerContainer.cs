/*
 * Maps the player profile's name, currencies, level and identifiers to JSON and back;
 * LoginController reads these for both the local and the server save.
 */
using Newtonsoft.Json;
using UnityEngine;

public class PlayerContainer
{
    [JsonProperty("player_name")]
    public string PlayerName;

    [JsonProperty("hospital")]
    public string HospitalId;

    [JsonProperty("money")]
    public long Money;

    [JsonProperty("premium_money")]
    public long PremiumMoney;

    [JsonProperty("exp")]
    public long Exp;

    [JsonProperty("level")]
    public int Level;

    [JsonProperty("reputation")]
    public int Reputation;

    [JsonProperty("id")]
    public string PlayerId;

    [JsonProperty("friendly_id")]
    public string FriendlyId;

    [JsonProperty("is_payer")]
    public bool IsPayer;

    [JsonProperty("is_cheater")]
    public bool IsCheater;

    [JsonProperty("device_id")]
    public string DeviceId;

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static PlayerContainer LoadPlayerDataFromString(string serverData)
    {
        if (serverData == null || serverData.Length == 0) return null;

        var container = new PlayerContainer();
        // PopulateObject fills a new instance, so keys absent from the JSON keep their field
        // defaults. Null or empty input returns null.
        JsonConvert.PopulateObject(serverData, container);
        return container;
    }

    public static PlayerContainer PlayerToContainer(bool prepareForSave)
    {
        PlayerProfile player = PlayerProfile.CurrentPlayer;
        if (player == null)
        {
            Debug.LogWarning("Couldn't find player to serialize to container!");
            return null;
        }

        var container = new PlayerContainer();

        // For saving, non-ASCII characters in the name are encoded by StringUtil; otherwise the
        // name is copied unchanged.
        if (prepareForSave)
        {
            string encodedName = StringUtil.EncodeNonAsciiCharacters(PlayerProfile.CurrentPlayer.Name);
            container.PlayerName = encodedName;
        }
        else
        {
            container.PlayerName = PlayerProfile.CurrentPlayer.Name;
        }

        container.Money = player.Money;
        container.PremiumMoney = player.PremiumMoney;
        container.Exp = player.Experience;
        container.Level = player.Level;
        container.Reputation = player.Reputation;
        container.FriendlyId = player.FriendlyId;
        container.PlayerId = player.Id;
        container.DeviceId = player.DeviceId;
        // HospitalId, IsPayer and IsCheater are not set here and keep their default values.
        return container;
    }
}
