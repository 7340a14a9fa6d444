/*
 * Fetches neighbour hospitals, the city neighbour list and the global leaderboard through
 * ServerCommunicator, and passes the answers to the game UI. A lazily created singleton holds one
 * dataRequested flag. While that flag is set, new neighbour, return and leaderboard requests are
 * refused; the Arrived and failure methods clear it. Neighbour hospitals are cached by identifier,
 * city data is fetched once, and the leaderboard is reused for 300 seconds. Clear drops the
 * singleton, so the next access starts with empty state.
 */
using System;
using System.Collections.Generic;

public class NeighbourRequestManager
{
    private static NeighbourRequestManager instance = null;

    private bool cityDataFetched;
    /// <summary>
    /// The shared in-flight flag. RequestCityData sets it without checking it, while the other
    /// requests refuse to start while it is true.
    /// </summary>
    public bool dataRequested;

    private List<PlayerContainer> cityNeighbours;
    /// <summary>
    /// Fetched hospitals keyed by player or Facebook identifier. Entries stay until Clear drops the
    /// manager.
    /// </summary>
    private Dictionary<string, HospitalContainer> neighbourHospitals;
    public GetLeaderboardResponseData LeaderboardData;
    private bool leaderboardFetched;

    public bool ReturningFromNeighbour;
    public string RequestedPlayerName;

    private DateTime nextFetchLeaderboardTime;
    /// <summary>
    /// Seconds a fetched leaderboard is reused before RequestLeaderboard asks the server again.
    /// </summary>
    private const float waitBetweenFetch = 300f;

    public NeighbourRequestManager()
    {
        this.cityDataFetched = false;
        this.leaderboardFetched = false;
        this.dataRequested = false;
        this.neighbourHospitals = new Dictionary<string, HospitalContainer>();
    }

    public static NeighbourRequestManager Instance
    {
        get
        {
            if (NeighbourRequestManager.instance == null)
            {
                NeighbourRequestManager.instance = new NeighbourRequestManager();
            }
            return NeighbourRequestManager.instance;
        }
    }

    public List<PlayerContainer> CityNeighbours => this.cityNeighbours;

    public static void Clear()
    {
        NeighbourRequestManager.instance = null;
    }

    public void RequestReturnToHospital()
    {
        // The return goes through a new login request. ReturningFromNeighbour is set only after
        // that request is sent.
        if (dataRequested) return;

        this.dataRequested = true;
        ServerCommunicator.Instance.RequestLogin(false, true);
        ReturningFromNeighbour = true;
    }

    public void RequestFetchNeighbour(string playerId, string facebookId, string playerName)
    {
        // At least one identifier is needed. A request already pending blocks this one.
        if(playerId == null && facebookId == null) return;
        if (dataRequested) return;

        // IMPORTANT: we need the player's data up-to-date before visiting.
        GameLoopController.Instance.AutoSaveGame(true, true);

        this.RequestedPlayerName = (playerName != null ? playerName : string.Empty);

        // The cache is tried with the player id first, then the Facebook id. A null entry is
        // skipped by GetCachedNeighbour.
        var identifiers = new List<string>
        {
            playerId,
            facebookId
        };

        //check cache first
        for (int i = 0; i < identifiers.Count; i++)
        {
            var cached = GetCachedNeighbour(identifiers[i]);
            if (cached != null)
            {
                // A cache hit is passed on without a playerId, so it is not cached again and no
                // server request is made.
                NeighbourDataArrived(cached);
                return;
            }
        }

        this.dataRequested = true;
        ServerCommunicator.Instance.RequestNeighbourData(playerId, facebookId);
    }

    public void RequestCityData()
    {
        // City neighbours are fetched once per manager. Later calls only notify the UI again.
        if (cityDataFetched)
        {
            NotifyCityUINeighboursArrived();
            return;
        }

        this.dataRequested = true;
        ServerCommunicator.Instance.RequestCityData();
    }

    public void CityDataArrived(List<PlayerContainer> neighbours)
    {
        this.cityNeighbours = neighbours;
        this.cityDataFetched = true;
        this.dataRequested = false;
        NotifyCityUINeighboursArrived();
    }

    private void NotifyCityUINeighboursArrived()
    {
        if (SceneController.IsCurrentSceneGame())
        {
            UIController.Instance.CityUIController.CityDataArrived(this.cityNeighbours);
        }
    }

    /// <summary>
    /// The flag is cleared before the null check, so a null answer still frees the next request.
    /// Only callers that pass playerId add the container to the cache.
    /// </summary>
    public void NeighbourDataArrived(HospitalContainer container, string playerId = null)
    {
        dataRequested = false;

        if(container == null) return;
        if(playerId != null)
            CacheNeighbour(playerId, container);

        // The cache is still filled when the game scene is not current; only the UI call is
        // skipped.
        if (SceneController.IsCurrentSceneGame())
        {
            UIController.Instance.CityUIController.NeighbourDataArrived(container);
        }
    }

    public void FetchingNeighbourFailed()
    {
        this.dataRequested = false;
        string msg = LocalizationManager.GetText("INFOMESSAGES_ERROR_VISITING_TEXT");
        UIController.Instance.ShowInfoMessage(msg);
    }

    public void RequestLeaderboard()
    {
        // The order is: a fresh cached leaderboard, then dummy data in local debug play, then the
        // in-flight check. For example, after a fetch at time T, a call at T+240 s reuses the data
        // and a call at T+360 s asks again.
        if (this.leaderboardFetched && TimeManager.Now < this.nextFetchLeaderboardTime)
        {
            NotifyLeaderboardUIDataArrived();
            return;
        }
        else if (GameStateManager.LocalPlay && HossimSettings.IsDebug)
        {
            LeaderboardDataArried(CreateDummyData());
            return;
        }
        else if(dataRequested)
        {
            return;
        }

        this.dataRequested = true;
        ServerCommunicator.Instance.RequestGetLeaderboard();
        // The reuse window starts when the request is sent, not when the answer arrives.
        this.nextFetchLeaderboardTime = TimeManager.Now.AddSeconds(waitBetweenFetch);
    }

    public void LeaderboardDataArried(GetLeaderboardResponseData data)
    {
        this.LeaderboardData = data;
        dataRequested = false;
        leaderboardFetched = true;

        NotifyLeaderboardUIDataArrived();
    }

    private void NotifyLeaderboardUIDataArrived()
    {
        if (SceneController.IsCurrentSceneGame())
        {
            UIController.Instance.LeaguePanel.GlobalLeaderboardDataArrived(this.LeaderboardData);
        }
    }

    private HospitalContainer GetCachedNeighbour(string playerId)
    {
        if (playerId == null) return null;
        if (this.neighbourHospitals != null && this.neighbourHospitals.ContainsKey(playerId))
        {
            return this.neighbourHospitals[playerId];
        }
        return null;
    }

    private void CacheNeighbour(string playerId, HospitalContainer container)
    {
        if (this.neighbourHospitals != null && playerId != null)
        {
            this.neighbourHospitals[playerId] = container;
        }
    }

    /// <summary>
    /// Builds 30 entries with ranks 0 to 29 and scores from 450 down to 15, in steps of 15. Entry
    /// 20 (score 150) becomes the own player, matching PlayerRank 20.
    /// </summary>
    private static GetLeaderboardResponseData CreateDummyData()
    {
        var data = new GetLeaderboardResponseData();

        int playerCount = 30;
        data.LeaderboardPlayers = new List<LeaderboardPlayerContainer>();
        for (int i = 0; i < playerCount; i++)
        {
            var player = new LeaderboardPlayerContainer();
            player.Name = string.Format("Player {0}", i);
            player.Level = PlayerProfile.CurrentPlayer.Level;
            player.Rank = i;
            player.Score = (playerCount - i) * 15;
            if (i == (playerCount - 10))
            {
                player.IsOwnPlayer = true;
                player.PlayerId = PlayerProfile.CurrentPlayer.Id;
                player.Name = PlayerProfile.CurrentPlayer.Name;
            }
            data.LeaderboardPlayers.Add(player);
        }

        data.PlayerRank = playerCount - 10;

        return data;
    }

    
}
