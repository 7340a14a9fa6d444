/*
 * Login payload. The constructor fills the device id, the optional Facebook and Google ids, the
 * session flag, the app bundle code, the current language code and the client type. Hospital,
 * Player and LocalTimeAway are not set by the constructor, so they stay null or zero unless
 * assigned afterwards. A failed login can ask for registration or report an active session (see
 * HandleLoginResponse).
 */
using Newtonsoft.Json;
/// <summary>
/// Class <c>LoginRequestData</c> is a request data container used in the
/// login server requests.
/// </summary>
public class LoginRequestData : ServerRequestData
{
    [JsonProperty("device_id")]
    public string DeviceId;
    [JsonProperty("facebook_id")]
    public string FacebookId;
    [JsonProperty("google_id")]
    public string GoogleId;
    [JsonProperty("game_version")]
    public int GameVersion;
    [JsonProperty("client_type")]
    public int ClientType;
    [JsonProperty("remove_other_sessions")]
    public bool RemoveOtherSessions;
    [JsonProperty("language_code")]
    public string LanguageCode;
    [JsonProperty("hospital")]
    public HospitalContainer Hospital;
    [JsonProperty("player")]
    public PlayerContainer Player;
    [JsonProperty("local_time_away")]
    public long LocalTimeAway;

    /// <summary>
    /// Login request data constructor.
    /// </summary>
    /// <param name="deviceId">The device ID for the session.</param>
    /// <param name="facebookId">Facebook ID of the user (null if not on Facebook).</param>
    /// <param name="googleId">Google ID of the user (null if not on Google).</param>
    /// <param name="removeOtherSessions">Should we remove other sessions?</param>
    public LoginRequestData(string deviceId, string facebookId = null, string googleId = null, bool removeOtherSessions = false)
    {
        DeviceId = deviceId;
        FacebookId = facebookId;
        GoogleId = googleId;
        this.RemoveOtherSessions = removeOtherSessions;
        this.GameVersion = AppUtil.GetAppBundleCode();
        this.LanguageCode = LocalizationManager.GetCurrentLanguageCode();
        // ClientType is sent as the numeric value of AppUtil.GetClientType.
        this.ClientType = (int) AppUtil.GetClientType();
    }
}
