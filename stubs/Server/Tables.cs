// Stand-in of the game's server: its own small tables - the weekly city events, the leagues, the
// daily premium sale, the monthly timed content and the A/B groups - and their JSON forms.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Tables
{
    // goals: { value, illness (IllnessType number), item (WarehouseItemType number: a booster the player can give his staff) }; art: CityEventArtType
    record EventDef(string Name, string Desc, int Art, int[][] Goals);
    static readonly EventDef[] Events =
    {
        new("Flu season", "Colds and flu fill the city's waiting rooms. Cure them and send vitamins.", 1,
            new[] { new[] { 2, 1, 0 }, new[] { 3, 2, 0 }, new[] { 5, 0, 2 } }),
        new("City marathon", "Runners twist wrists and break noses. Treat the injured and give your tired staff infusions.", 2,
            new[] { new[] { 3, 11, 0 }, new[] { 4, 9, 0 }, new[] { 5, 0, 7 } }),
        new("Food festival", "Too much street food: cure intoxications and skin rashes, and send herbal tea.", 1,
            new[] { new[] { 4, 8, 0 }, new[] { 2, 3, 0 }, new[] { 5, 0, 1 } }),
    };
    public const int EntryFee = 1000;
    public static readonly JArray GoalTiers = JArray.FromObject(new[] { new { target = 10, value_multiplier = 2 }, new { target = 25, value_multiplier = 5 }, new { target = 50, value_multiplier = 10 }, new { target = 100, value_multiplier = 20 } });
    // ranking rewards, keyed by the first rank (0-based) each one is for
    public static readonly JObject EventRewards = new JObject
    {
        ["0"] = Gift(0, 100, 50, 1500, new[] { 3 }),
        ["3"] = Gift(1000, 30, 20, 500, new[] { 2 }),
        ["10"] = Gift(500, 0, 10, 200, new[] { 1 }),
        ["25"] = Gift(150, 0, 5, 0, new int[0]),
    };

    // the ranking reward for a rank (0-based) of the event, as the player's gift
    public static JObject EventReward(int rank, int giftId, int eventId)
    {
        var gift = (JObject)EventRewards[EventRewards.Properties().Select(r => int.Parse(r.Name)).Where(first => first <= rank).Max().ToString()].DeepClone();
        gift["id"] = giftId;
        gift["event_id"] = eventId;
        return gift;
    }

    record LeagueDef(string Name, int Promoted, int Relegated, int[] Rewards, float Income, float GiftBox, float Production);
    static readonly LeagueDef[] Leagues =
    {
        new("Bronze", 5, 0, new[] { 2, 1, 1 }, 0f, 0f, 0f),
        new("Silver", 4, 4, new[] { 2, 2, 1 }, 0.01f, 0.02f, 0.01f),
        new("Gold", 3, 4, new[] { 3, 2, 2 }, 0.02f, 0.04f, 0.02f),
        new("Platinum", 2, 3, new[] { 3, 3, 2 }, 0.03f, 0.06f, 0.03f),
        new("Diamond", 0, 3, new[] { 3, 3, 3 }, 0.05f, 0.1f, 0.05f),
    };
    public const int MinLeaguesLevel = 3;

    // packages: DiamondPackageType numbers; boxes: GiftBoxType; paints: the paint type numbers
    record SaleDef(string Title, string Desc, int[] Packages, float Diamonds, int[] Boxes, int Blueprints, int[] Inner, int[] Outer, int[] Floors);
    static readonly SaleDef[] Sales =
    {
        new("Diamond bonus", "50% more diamonds on the bigger packs, today only.", new[] { 2, 3, 4, 5 }, 0.5f, new int[0], 0, new int[0], new int[0], new int[0]),
        new("Builder's sale", "A super box and 5 blueprints with every pack.", new[] { 0, 1, 2, 3, 4, 5 }, 0f, new[] { 2 }, 5, new int[0], new int[0], new int[0]),
        new("Colour sale", "20% more diamonds and new paints with the small packs.", new[] { 0, 1, 2 }, 0.2f, new int[0], 0, new[] { 2 }, new[] { 2 }, new[] { 2 }),
    };

    // the props and paints the client holds as timed (extra) content: props: PropType numbers with
    // their variations (Statue 9-11, Plant 13); paints: the paint type numbers (Halloween_1, _2)
    static readonly object[] TimedContent =
    {
        new { props = new[] { 2, 4 }, prop_variations = new[] { 9, 13 }, outer_walls = new[] { 5 }, inner_walls = new int[0], floors = new[] { 9 } },
        new { props = new[] { 2, 2 }, prop_variations = new[] { 10, 11 }, outer_walls = new[] { 6 }, inner_walls = new[] { 5, 6 }, floors = new[] { 10 } },
    };

    static readonly JObject[] AbGroups =
    {
        JObject.FromObject(new { group_id = "A", reward_video_settings = new { rv_diamond_reward = 1, blueprints_rv_enabled = true,
            reward_videos_number = new { DiamondReward = 3, BlueprintReward = 2, MedicalProductionTime = 5, RoomConstructionTime = 5, RoomUpgrade = 3, StaffStatsBoost = 3 } } }),
        JObject.FromObject(new { group_id = "B", reward_video_settings = new { rv_diamond_reward = 2, blueprints_rv_enabled = false,
            reward_videos_number = new { DiamondReward = 5, BlueprintReward = 0, MedicalProductionTime = 3, RoomConstructionTime = 3, RoomUpgrade = 2, StaffStatsBoost = 2 } } }),
    };

    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    const long FirstMonday = 4 * 86400, Week = 7 * 86400;

    public static int WeekOf(long now) => (int)((now - FirstMonday) / Week);
    public static long WeekStart(int week) => FirstMonday + week * Week;

    static JObject Gift(int money, int premium, int reputation, int exp, int[] boxes) => new JObject
    {
        ["money"] = money, ["premium_money"] = premium, ["reputation"] = reputation, ["exp"] = exp,
        ["gift_boxes"] = new JArray(boxes), ["warehouse_items"] = new JObject(),
    };

    // the event of a week: it runs Monday 00:00 to the next Monday 00:00 UTC and has the week's number as id
    public static JObject EventJson(int week)
    {
        EventDef e = Events[week % Events.Length];
        var details = new { goals = e.Goals.Select(g => new { value = g[0], illness = g[1], item = g[2] }), art_type = e.Art };
        return new JObject
        {
            ["id"] = week, ["name"] = e.Name, ["desc"] = e.Desc, ["details"] = JsonConvert.SerializeObject(details),
            ["start_date"] = Epoch.AddSeconds(WeekStart(week)), ["end_date"] = Epoch.AddSeconds(WeekStart(week + 1)),
        };
    }

    public static JObject LeagueJson(int id) => JObject.FromObject(new
    {
        id, name = Leagues[id].Name, promoted_players = Leagues[id].Promoted, relegated_players = Leagues[id].Relegated,
        group_standing_rewards = Leagues[id].Rewards,
        league_bonuses = new { income_bonus = Leagues[id].Income, giftbox_bonus = Leagues[id].GiftBox, production_bonus = Leagues[id].Production },
    });

    public static JObject LeagueLogin(int league, long now) => new JObject
    {
        ["current_league"] = league, ["all_leagues"] = new JArray(Enumerable.Range(0, Leagues.Length).Select(LeagueJson)),
        ["min_leagues_level"] = MinLeaguesLevel, ["league_end_time"] = WeekStart(WeekOf(now) + 1), ["leagues_locked"] = false,
    };

    // one sale a day, 00:00 to 24:00 UTC, in turn from the table
    public static JObject SaleAt(long now)
    {
        long day = now / 86400;
        SaleDef s = Sales[day % Sales.Length];
        return JObject.FromObject(new
        {
            end_date = (day + 1) * 86400, target_packages = s.Packages, title = s.Title, desc = s.Desc, is_one_time = false, sale_type = 0,
            sale_bonuses = new { bonus_diamonds = s.Diamonds, bonus_boxes = s.Boxes, bonus_blueprints = s.Blueprints, bonus_inner_walls = s.Inner, bonus_outer_walls = s.Outer, bonus_floors = s.Floors },
        });
    }

    // one content a calendar month, in turn from the table: the running month's (the client offers
    // what it is sent until its end date)
    public static JArray TimedContentAt(long now)
    {
        DateTime today = Epoch.AddSeconds(now), month = new DateTime(today.Year, today.Month, 1, 0, 0, 0, DateTimeKind.Utc);
        return new JArray(Enumerable.Range(0, 1).Select(i => new JObject
        {
            ["start_date"] = month.AddMonths(i), ["end_date"] = month.AddMonths(i + 1),
            ["content_data"] = JsonConvert.SerializeObject(TimedContent[(month.Year * 12 + month.Month + i) % TimedContent.Length]),
        }));
    }

    public static JObject AbGroup(string playerId) => (JObject)AbGroups[playerId == null ? 0 : int.Parse(playerId) % AbGroups.Length].DeepClone();

    public static int LeaguePromoted(int id) => Leagues[id].Promoted;
    public static int LeagueRelegated(int id) => Leagues[id].Relegated;
}
