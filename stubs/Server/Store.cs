// Stand-in of the game's server: its store of players, one JSON file each in <data>/players. A
// restart reads the players back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Player
{
    public string Id, FriendlyId, DeviceId, FacebookId, GoogleId, Name;
    public bool IsPayer;
    public int League, Beauty, LastGiftId;
    public long SavedAt, LastSeen;                      // unix seconds: last hospital save, last request
    public JObject Data = new JObject();                // the PlayerContainer the client last sent
    public JToken Hospital, LifetimeStats;              // stored as the client sent them
    public List<JObject> Gifts = new List<JObject>();   // support gifts not yet claimed
    public Dictionary<int, EventEntry> Events = new Dictionary<int, EventEntry>();
    public List<JObject> Purchases = new List<JObject>(), Feedback = new List<JObject>();

    [JsonIgnore] public long Reputation => (long?)Data["reputation"] ?? 0;
    [JsonIgnore] public int Level => (int?)Data["level"] ?? 0;
}

public class EventEntry
{
    public int Score;
    public int[] GoalScores = new int[0];
    public bool Rewarded;                               // its ranking reward was given (after the event)
}

public class Store
{
    readonly string folder;
    public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();

    public Store(string folder)
    {
        this.folder = folder;
        Directory.CreateDirectory(Path.Combine(folder, "players"));
        foreach (string file in Directory.GetFiles(Path.Combine(folder, "players"), "*.json"))
        {
            var p = JsonConvert.DeserializeObject<Player>(File.ReadAllText(file), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            Players[p.Id] = p;
        }
    }

    public Player Find(string deviceId, string facebookId, string googleId)
    {
        return Players.Values.FirstOrDefault(p => !string.IsNullOrEmpty(facebookId) && p.FacebookId == facebookId)
            ?? Players.Values.FirstOrDefault(p => !string.IsNullOrEmpty(googleId) && p.GoogleId == googleId)
            ?? Players.Values.FirstOrDefault(p => !string.IsNullOrEmpty(deviceId) && p.DeviceId == deviceId);
    }

    public Player Create(string deviceId, string googleId)
    {
        var random = new Random();
        int id = Players.Count == 0 ? 1 : Players.Keys.Max(k => int.Parse(k)) + 1;
        string friendly;
        do friendly = new string(Enumerable.Range(0, 8).Select(i => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[random.Next(32)]).ToArray());
        while (Players.Values.Any(p => p.FriendlyId == friendly));
        var player = new Player { Id = id.ToString(), FriendlyId = friendly, DeviceId = deviceId, GoogleId = googleId, Name = "Dream hospital " + random.Next(100000, 999999) };
        Players[player.Id] = player;
        return player;
    }

    public void Save(Player p)
    {
        string file = Path.Combine(folder, "players", p.Id + ".json");
        File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(p, Formatting.Indented));
        File.Move(file + ".tmp", file, true);
    }
}
