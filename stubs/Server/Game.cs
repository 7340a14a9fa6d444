// Stand-in of the game's server: the protocol. Each request {"message_type": n, "data": "<json or
// text>"} gets {"message_type": n, "data": {...}, "success": bool}, computed from the request, the
// sessions and the store. A session is the socket (or the HTTP cookie) a player logged in on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public enum MessageType
{
    Login, Register, Hospital_Update, Ping, City_Get, Hospital_Neighbour_Get, Player_Name_Change, Refresh_Session,
    Get_Leaderboard, Get_Facebook_Leaderboard, Get_Event_Leaderboard, Register_Event_Participant, Get_Current_Event_Data,
    Get_Event_Calendar, Save_Event_Score, Claim_Gift, Get_League_Group, Feedback_Request, Player_Update, Link_Facebook,
    Link_Google, Autosave, Sale_Info, Timed_Content_Info, Ab_Group_Settings, SavePurchase
}

public class Game
{
    class Session { public string Key, PlayerId, DeviceId; public bool Socket, Lost; public long LastSeen; }

    const long HttpSessionLife = 120;   // an HTTP session counts as active this long after its last request
    readonly Store store;
    readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
    readonly object gate = new object();

    public Game(Store store) { this.store = store; }

    static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    // dates stay the strings the client wrote, so saves come back as they were sent
    static JObject Parse(string json) => JObject.Load(new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None });

    public void Closed(string key) { lock (gate) sessions.Remove(key); }

    public string Handle(string key, string json, bool socket)
    {
        lock (gate)
        {
            JObject request = Parse(json);
            var type = (MessageType)(int)request["message_type"];
            string text = (string)request["data"];
            JObject data = text != null && text.TrimStart().StartsWith("{") ? Parse(text) : new JObject();
            long now = Now;
            sessions.TryGetValue(key, out Session session);
            Player me = session != null && !session.Lost ? store.Players[session.PlayerId] : null;
            (bool ok, JToken reply) = type switch
            {
                MessageType.Login => Login(key, socket, data, now),
                MessageType.Register => Register(data),
                MessageType.Refresh_Session => Refresh(key, socket, data, now),
                MessageType.Ping => (true, new JObject { ["maintenance"] = false, ["lost_session"] = session != null && session.Lost }),
                MessageType.Autosave => Save(me, data["hospital"], data["lifetime_stats"], data["player"] as JObject, (int?)data["beauty"], now),
                MessageType.Hospital_Update => Save(me, data, null, null, null, now),
                MessageType.Player_Update => me == null ? (false, new JObject()) : (Save(me, null, null, data, null, now).Item1, new JObject { ["player"] = PlayerJson(me, true) }),
                MessageType.Player_Name_Change => NameChange(me, text),
                MessageType.City_Get => (true, new JObject { ["neighbours"] = new JArray(store.Players.Values.Where(p => p != me && p.Hospital != null && p.Hospital.Type != JTokenType.Null)
                    .OrderBy(p => Math.Abs(p.Level - (me?.Level ?? 0))).ThenBy(p => int.Parse(p.Id)).Take(20).Select(p => PlayerJson(p, false))) }),
                MessageType.Hospital_Neighbour_Get => Neighbour((string)data["id"], (string)data["facebook_id"]),
                MessageType.Get_Leaderboard => (true, Board(store.Players.Values, p => p.Reputation, me)),
                MessageType.Get_Facebook_Leaderboard => (true, Board(store.Players.Values.Where(p => p == me || p.FacebookId != null
                    && (data["facebook_ids"] as JArray ?? new JArray()).Any(id => (string)id == p.FacebookId)), p => p.Reputation, me)),
                MessageType.Get_League_Group => LeagueGroup(me),
                MessageType.Get_Current_Event_Data => (true, EventData(me, now)),
                MessageType.Register_Event_Participant => RegisterEvent(me, now),
                MessageType.Save_Event_Score => SaveEventScore(me, data, now),
                MessageType.Get_Event_Leaderboard => (true, EventBoard(Tables.WeekOf(now), me)),
                MessageType.Claim_Gift => ClaimGift(me, (int?)data["id"] ?? -1),
                MessageType.SavePurchase => Record(me, me?.Purchases, new JObject { ["premium_money"] = data["premium_money"], ["product"] = data["data"], ["should_verify"] = data["should_verify"] }, now),
                MessageType.Feedback_Request => string.IsNullOrWhiteSpace(text) ? (false, new JObject()) : Record(me, me?.Feedback, new JObject { ["text"] = text }, now),
                MessageType.Link_Facebook => Link(me, (string)data["facebook_id"], p => p.FacebookId, (p, id) => p.FacebookId = id),
                MessageType.Link_Google => Link(me, (string)data["google_id"], p => p.GoogleId, (p, id) => p.GoogleId = id),
                MessageType.Sale_Info => (true, new JObject { ["active_sale"] = Tables.SaleAt(now) }),
                MessageType.Timed_Content_Info => (true, new JObject { ["content"] = Tables.TimedContentAt(now) }),
                MessageType.Ab_Group_Settings => (true, Tables.AbGroup(me?.Id)),
                _ => (false, new JObject()),
            };
            if (session != null) session.LastSeen = now;
            if (me != null && type != MessageType.Login && type != MessageType.Refresh_Session) me.LastSeen = now;
            return new JObject { ["message_type"] = (int)type, ["data"] = reply, ["success"] = ok }.ToString(Formatting.None);
        }
    }

    // the player's own sessions on other devices that still count as active
    List<Session> OtherSessions(string key, string device, Player p, long now) =>
        sessions.Values.Where(s => s.Key != key && s.DeviceId != device && s.PlayerId == p.Id && !s.Lost && (s.Socket || now - s.LastSeen < HttpSessionLife)).ToList();

    void Bind(string key, string device, bool socket, Player p, long now)
    {
        sessions[key] = new Session { Key = key, DeviceId = device, PlayerId = p.Id, Socket = socket, LastSeen = now };
        p.LastSeen = now;
    }

    (bool, JToken) Login(string key, bool socket, JObject data, long now)
    {
        Player p = store.Find((string)data["device_id"], (string)data["facebook_id"], (string)data["google_id"]);
        var reply = new JObject
        {
            ["current_utc"] = now, ["should_register"] = p == null, ["active_session_exists"] = false,
            ["is_maintenance"] = false, ["should_update_game"] = false, ["soomla_enabled"] = false,
        };
        if (p == null) return (false, reply);
        List<Session> others = OtherSessions(key, (string)data["device_id"], p, now);
        if (others.Count > 0 && !((bool?)data["remove_other_sessions"] ?? false))
        {
            reply["active_session_exists"] = true;
            return (false, reply);
        }
        others.ForEach(s => s.Lost = true);
        Bind(key, (string)data["device_id"], socket, p, now);
        reply["player"] = PlayerJson(p, true);
        reply["hospital"] = p.Hospital;
        reply["lifetime_stats"] = p.LifetimeStats;
        GrantEventRewards(p, now);
        reply["support_gifts"] = new JArray(p.Gifts);
        reply["leagues"] = Tables.LeagueLogin(p.League, now);
        reply["event_data"] = EventData(p, now);
        reply["time_spent_away"] = p.SavedAt > 0 ? now - p.SavedAt : 0;
        return (true, reply);
    }

    (bool, JToken) Register(JObject data)
    {
        string deviceId = (string)data["device_id"], googleId = (string)data["google_id"];
        if (string.IsNullOrEmpty(deviceId)) return (false, new JObject());
        Player p = store.Find(deviceId, null, googleId);
        if (p == null)
        {
            p = store.Create(deviceId, string.IsNullOrEmpty(googleId) ? null : googleId);
            store.Save(p);
        }
        return (true, new JObject { ["player_id"] = p.Id });
    }

    (bool, JToken) Refresh(string key, bool socket, JObject data, long now)
    {
        Player p = store.Find((string)data["device_id"], (string)data["facebook_id"], (string)data["google_id"]);
        var reply = new JObject { ["current_utc"] = now, ["time_spent_away"] = 0 };
        if (p == null || OtherSessions(key, (string)data["device_id"], p, now).Count > 0) return (false, reply);
        reply["time_spent_away"] = now - Math.Max(p.LastSeen, p.SavedAt);
        Bind(key, (string)data["device_id"], socket, p, now);
        return (true, reply);
    }

    // autosave, hospital update and player update: store what they carry
    (bool, JToken) Save(Player me, JToken hospital, JToken stats, JObject player, int? beauty, long now)
    {
        if (me == null) return (false, new JObject());
        if (hospital != null && hospital.Type != JTokenType.Null) { me.Hospital = hospital; me.SavedAt = now; }
        if (stats != null && stats.Type != JTokenType.Null) me.LifetimeStats = stats;
        if (player != null) me.Data = player;
        // the client names a new player itself; later names come checked through Player_Name_Change
        if (!string.IsNullOrEmpty((string)player?["player_name"])) me.Name = (string)player["player_name"];
        if (beauty != null) me.Beauty = beauty.Value;
        store.Save(me);
        return (true, new JObject());
    }

    // the player's container: the client's last one with the fields the server owns put in
    JObject PlayerJson(Player p, bool own)
    {
        var j = (JObject)p.Data.DeepClone();
        j["id"] = p.Id;
        j["player_name"] = p.Name;
        j["hospital"] = p.Id;
        j["friendly_id"] = p.FriendlyId;
        j["device_id"] = own ? p.DeviceId : null;
        j["is_payer"] = p.IsPayer;
        j["is_cheater"] = false;
        return j;
    }

    // names: 6 to 30 characters (after the client's \uXXXX encoding is decoded), none of ' ` : ; | ,
    (bool, JToken) NameChange(Player me, string name)
    {
        name = (name ?? "").Trim();
        string decoded = Regex.Replace(name, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        string error = me == null ? "Not logged in."
            : decoded.Length < 6 || decoded.Length > 30 ? "The name must be 6 to 30 characters long."
            : Regex.IsMatch(decoded, "['`:;|,]") ? "The name may not contain ' ` : ; | or ,."
            : null;
        if (error != null) return (false, new JObject { ["player_name"] = new JArray(error) });
        me.Name = name;
        store.Save(me);
        return (true, new JObject { ["player_name"] = new JArray() });
    }

    (bool, JToken) Neighbour(string id, string facebookId)
    {
        Player p = id != null && store.Players.TryGetValue(id, out Player byId) ? byId
            : store.Players.Values.FirstOrDefault(x => !string.IsNullOrEmpty(facebookId) && x.FacebookId == facebookId);
        if (p == null || p.Hospital == null || p.Hospital.Type == JTokenType.Null) return (false, new JObject());
        return (true, new JObject { ["player_id"] = p.Id, ["hospital"] = p.Hospital });
    }

    // a ranking: best score first (then level, then the older player), ranks from 0, the top 100 listed
    static JObject Board(IEnumerable<Player> players, Func<Player, long> score, Player me)
    {
        List<Player> ranked = players.OrderByDescending(score).ThenByDescending(p => p.Level).ThenBy(p => int.Parse(p.Id)).ToList();
        return new JObject
        {
            ["leaderboard"] = new JArray(ranked.Take(100).Select((p, i) => new JObject
            {
                ["reputation"] = score(p), ["rank"] = i, ["name"] = p.Name, ["player_id"] = p.Id,
                ["facebook_id"] = p.FacebookId, ["level"] = p.Level, ["beauty"] = p.Beauty,
            })),
            ["player_rank"] = me == null ? -1 : ranked.IndexOf(me),
        };
    }

    (bool, JToken) LeagueGroup(Player me)
    {
        int league = me?.League ?? 0;
        return (true, new JObject
        {
            ["group_players"] = Board(store.Players.Values.Where(p => p.League == league), p => p.Reputation, me)["leaderboard"],
            ["promoted_players"] = Tables.LeaguePromoted(league), ["relegated_players"] = Tables.LeagueRelegated(league),
        });
    }

    JObject EventBoard(int eventId, Player me) =>
        Board(store.Players.Values.Where(p => p.Events.ContainsKey(eventId)), p => p.Events[eventId].Score, me != null && me.Events.ContainsKey(eventId) ? me : null);

    JObject EventData(Player me, long now)
    {
        int week = Tables.WeekOf(now);
        EventEntry entry = null;
        me?.Events.TryGetValue(week, out entry);
        return new JObject
        {
            ["active_event"] = Tables.EventJson(week), ["is_participating_in_event"] = entry != null,
            ["can_register_for_event"] = me != null && entry == null, ["entry_fee"] = Tables.EntryFee,
            ["active_event_score"] = entry?.Score ?? 0, ["goal_scores"] = new JArray(entry?.GoalScores ?? new int[0]),
            ["rewards"] = Tables.EventRewards, ["goal_tiers"] = Tables.GoalTiers,
        };
    }

    // each ended event the player took part in gives him, once, the ranking reward for his rank in it
    void GrantEventRewards(Player p, long now)
    {
        foreach (var e in p.Events.Where(e => e.Key < Tables.WeekOf(now) && !e.Value.Rewarded).ToList())
        {
            p.Gifts.Add(Tables.EventReward((int)EventBoard(e.Key, p)["player_rank"], ++p.LastGiftId, e.Key));
            e.Value.Rewarded = true;
            store.Save(p);
        }
    }

    (bool, JToken) RegisterEvent(Player me, long now)
    {
        int week = Tables.WeekOf(now);
        bool already = me != null && me.Events.ContainsKey(week);
        if (me != null && !already)
        {
            me.Events[week] = new EventEntry();
            store.Save(me);
        }
        return (me != null && !already, new JObject { ["already_registered"] = already, ["leaderboard"] = EventBoard(week, me) });
    }

    (bool, JToken) SaveEventScore(Player me, JObject data, long now)
    {
        int week = Tables.WeekOf(now);
        bool registered = me != null && me.Events.ContainsKey(week);
        if (registered)
        {
            me.Events[week] = new EventEntry { Score = (int?)data["total_score"] ?? 0, GoalScores = data["goal_scores"]?.ToObject<int[]>() ?? new int[0] };
            store.Save(me);
        }
        return (registered, new JObject { ["leaderboard"] = EventBoard(week, me) });
    }

    (bool, JToken) ClaimGift(Player me, int id)
    {
        JObject gift = me?.Gifts.FirstOrDefault(g => (int)g["id"] == id);
        if (gift != null)
        {
            me.Gifts.Remove(gift);
            store.Save(me);
        }
        return (gift != null, new JObject { ["id"] = id });
    }

    // purchases and feedback: kept on the player with their time
    (bool, JToken) Record(Player me, List<JObject> list, JObject entry, long now)
    {
        if (me == null) return (false, new JObject());
        entry["time"] = now;
        list.Add(entry);
        if (list == me.Purchases) me.IsPayer = true;
        store.Save(me);
        return (true, new JObject());
    }

    // linking: the id goes on the player unless another player already holds it
    (bool, JToken) Link(Player me, string id, Func<Player, string> get, Action<Player, string> set)
    {
        if (me == null || string.IsNullOrEmpty(id)) return (false, new JObject { ["message"] = "Nothing to link." });
        Player holder = store.Players.Values.FirstOrDefault(p => get(p) == id);
        if (holder != null && holder != me)
            return (false, new JObject { ["linked_player"] = PlayerJson(holder, false), ["message"] = "Already linked to another hospital." });
        set(me, id);
        store.Save(me);
        return (true, new JObject { ["message"] = "Linked." });
    }
}
