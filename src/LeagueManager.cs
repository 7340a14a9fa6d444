/*
 * Holds the client's league state in a single instance created the first time Instance is read.
 * InitFromServerData fills the league list, end time, lock flag and the player's current League
 * from login data. RequestOwnGroupData either reuses the cached group standings or asks the server
 * for them. OwnGroupDataArrived stores a group response, ranks its players by list position and
 * passes them to the league panel when the game scene is active. OwnGroupDataArrived writes into
 * CurrentLeague, so InitFromServerData or the debug dummy data must have run first. League and
 * LeagueBonusesContainer carry one league's rules, rewards and bonuses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueManager
{
    private static LeagueManager instance = null;
    public static LeagueManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LeagueManager();
            }

            return instance;
        }
    }

    public League CurrentLeague;
    public int CurrentLeagueIndex;
    public DateTime LeagueEndTime;

    public GetLeagueResponseData CurrentLeagueGroup;
    public List<LeagueContainer> AllLeagues;
    
    public bool AreLeaguesLocked;
    public int MinLeaguePlayerLevel;

    public bool LeagueGroupDataFetched
    {
        get; private set;
    }

    /// <summary>
    /// Time before which RequestOwnGroupData hands back the cached group; it is set when a request
    /// is sent, not when the answer arrives.
    /// </summary>
    private DateTime nextFetchLeagueTime;
    /// <summary>
    /// Seconds between server fetches: 5 * 60 = 300, so five minutes.
    /// </summary>
    private const float waitBetweenFetch = 5 * 60;

    public LeagueManager()
    {
        
    }

    /// <summary>
    /// Locked leagues block access whatever the level; otherwise the player's level must reach
    /// MinLeaguePlayerLevel, so level 9 against a minimum of 10 is refused.
    /// </summary>
    public bool CanPlayerAccessLeagues()
    {
        if (AreLeaguesLocked)
        {
            return false;
        }
        
        if (PlayerProfile.CurrentPlayer.Level < MinLeaguePlayerLevel)
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// LeagueEndTime, AreLeaguesLocked and MinLeaguePlayerLevel are left as they are. AllLeagues is
    /// emptied in place, and since InitFromServerData stores the login data's own list object, that
    /// list is emptied as well.
    /// </summary>
    public void Clear()
    {
        CurrentLeague           = null;
        CurrentLeagueIndex      = 0;
        LeagueGroupDataFetched  = false;

        if (CurrentLeagueGroup != null)
        {
            CurrentLeagueGroup = null;
        }

        if (AllLeagues != null)
        {
            AllLeagues.Clear();
        }
    }
    
    public void InitFromServerData(LeagueLoginData leaguesData)
    {
        if (leaguesData == null)
        {
            return;
        }

        LeagueEndTime   = TimeManager.UnixTimeStampToDateTime(leaguesData.LeagueEndTimestamp);
        AllLeagues      = leaguesData.AllLeagues;

        LeagueContainer playerLeagueData = null;
        // If no entry matches CurrentLeagueId, playerLeagueData stays null and CurrentLeagueIndex
        // keeps its previous value; the League constructor then builds its placeholder league.
        if (AllLeagues != null)
        {
            for (int i = 0; i < AllLeagues.Count; ++i)
            {
                if (AllLeagues[i].LeagueId == leaguesData.CurrentLeagueId)
                {
                    playerLeagueData    = AllLeagues[i];
                    CurrentLeagueIndex  = i;
                    break;
                }
            }
        }

        CurrentLeague        = new League(playerLeagueData);
        AreLeaguesLocked     = leaguesData.AreLeaguesLocked;
        MinLeaguePlayerLevel = leaguesData.MinLeaguesLevel;
    }
    
    public void RequestOwnGroupData()
    {
        // In debug local play with nothing fetched yet, dummy data is built and delivered as if it
        // came from the server, with no network call.
        if (HossimSettings.IsDebug && GameStateManager.LocalPlay && !LeagueGroupDataFetched)
        {
            CreateDummyData();
            OwnGroupDataArrived(CurrentLeagueGroup);
            return;
        }

        // Within five minutes of the last request the cached group is handed back directly instead
        // of asking the server again.
        if (LeagueGroupDataFetched && TimeManager.Now < nextFetchLeagueTime)
        {
            OwnGroupDataArrived(CurrentLeagueGroup);
            return;
        }

        ServerCommunicator.Instance.RequestGetLeagueGroup();
        nextFetchLeagueTime = TimeManager.Now.AddSeconds(waitBetweenFetch);
    }

    public void OwnGroupDataArrived(GetLeagueResponseData leagueData)
    {
        LeagueGroupDataFetched = true;
        CurrentLeagueGroup     = leagueData;

        // Rank is the zero-based list position, so the response order decides the standings and
        // the first player gets rank 0.
        for (int i = 0; i < CurrentLeagueGroup.GroupPlayers.Count; ++i)
        {
            if (CurrentLeagueGroup != null && CurrentLeagueGroup.GroupPlayers[i] != null)
            {
                CurrentLeagueGroup.GroupPlayers[i].Rank = i;
            }
        }

        // The group's promotion and relegation counts replace the ones copied from the league
        // definition at login.
        CurrentLeague.PromotedPlayers   = leagueData.PromotedPlayers;
        CurrentLeague.RelegatedPlayers  = leagueData.RelegatedPlayers;

        if (SceneController.IsCurrentSceneGame())
        {
            UIController.Instance.LeaguePanel.OwnLeagueGroupDataArrived(CurrentLeagueGroup.GroupPlayers);
        }
    }

    #region UnitTesting

    private void CreateDummyData()
    {
        if (!HossimSettings.IsDebug || !GameStateManager.LocalPlay)
        {
            return;
        }

        // PlayerGroup
        GetLeagueResponseData responseData = new GetLeagueResponseData();
        responseData.GroupPlayers   = new List<LeaderboardPlayerContainer>();

        // Thirty fake players with falling scores, from 450 at index 0 down to 15 at index 29;
        // index 20 carries the current player's id and name.
        int scores = 30;
        for (int i = 0; i < scores; ++i)
        {
            LeaderboardPlayerContainer player = new LeaderboardPlayerContainer();
            player.Name     = String.Format("Player {0}", i);
            player.Level    = PlayerProfile.CurrentPlayer.Level;
            player.Rank     = i;
            player.Score    = (scores - i) * 15;

            if (i == 20)
            {
                player.IsOwnPlayer  = true;
                player.PlayerId     = PlayerProfile.CurrentPlayer.Id;
                player.Name         = PlayerProfile.CurrentPlayer.Name;
            }
            responseData.GroupPlayers.Add(player);
        }
        responseData.RelegatedPlayers = 10;
        responseData.PromotedPlayers  = 5;

        CurrentLeagueGroup            = responseData;
        
        // AllLeagues
        AllLeagues           = new List<LeagueContainer>();
        int playerLeagueIdex = 6;
        
        // Leagues are added from id 6 down to 0, so the list is in descending id order. Bonuses
        // grow with the id, so league 6 gets 0.09, 0.3 and 0.06.
        for (int i = playerLeagueIdex; i >= 0; --i)
        {
            LeagueContainer leagueContainer = new LeagueContainer();          
            leagueContainer.Name                  = String.Format("League {0}", i);
            leagueContainer.GroupStandingRewards  = new List<GiftBoxType>() { GiftBoxType.Epic, GiftBoxType.Super, GiftBoxType.Super, GiftBoxType.Basic, GiftBoxType.Basic };
            leagueContainer.PromotedPlayers       = 2;
            leagueContainer.RelegatedPlayers      = 5;
            leagueContainer.LeagueBonuses         = new LeagueBonusesContainer(0.015f * i, 0.05f * i, 0.01f * i);
            leagueContainer.LeagueId              = i;
            AllLeagues.Add(leagueContainer);

            if (i == 4)
            {
                CurrentLeague       = new League(leagueContainer);
                CurrentLeagueIndex  = i;
            }
        }

        LeagueEndTime = TimeManager.Now.AddDays(1);
    }

    #endregion
}

public class League
{
    public string Name;
    public int Id;

    public int PromotedPlayers;
    public int RelegatedPlayers;

    public List<GiftBoxType> GroupStandingRewards;
    public LeagueBonusesContainer LeagueBonuses;

    public League(LeagueContainer dataContainer)
    {
        // Without data a placeholder league is built with a random Id of 0, 1 or 2, because the
        // integer Random.Range excludes its upper bound.
        if(dataContainer == null)
        {
            Name                  = "New league";
            PromotedPlayers       = 1;
            RelegatedPlayers      = 4;
            GroupStandingRewards  = new List<GiftBoxType>();
            LeagueBonuses         = new LeagueBonusesContainer(0, 0, 0);
           
            Id                    = UnityEngine.Random.Range(0, 3);
            return;
        }

        Name                  = dataContainer.Name;
        Id                    = dataContainer.LeagueId;

        PromotedPlayers       = dataContainer.PromotedPlayers;
        RelegatedPlayers      = dataContainer.RelegatedPlayers;
        GroupStandingRewards  = dataContainer.GroupStandingRewards;
        LeagueBonuses         = dataContainer.LeagueBonuses;
    }

    /// <summary>
    /// Standing is zero-based: with five rewards only standings 0 to 4 return an entry. Anything
    /// else, or any standing on an empty list, returns NONE.
    /// </summary>
    public GiftBoxType GetGiftRewardForStanding(int standing)
    {
        if (standing < 0 || standing > GroupStandingRewards.Count - 1)
        {
            return GiftBoxType.NONE;
        }

        return GroupStandingRewards[standing];
    }
}

/// <summary>
/// Bonus values are read from JSON under the snake_case keys; Json.NET uses the parameterless
/// constructor, and the other one serves leagues built in code.
/// </summary>
public class LeagueBonusesContainer : DataContainer
{
    [Newtonsoft.Json.JsonProperty("income_bonus")]
    public float IncomeBonus;

    [Newtonsoft.Json.JsonProperty("giftbox_bonus")]
    public float GiftBoxBonus;

    [Newtonsoft.Json.JsonProperty("production_bonus")]
    public float ProductionTimeBonus;

    [Newtonsoft.Json.JsonConstructor]
    public LeagueBonusesContainer() {}

    public LeagueBonusesContainer(float incomeBonus, float giftBoxBonus, float productionTimeBonus)
    {
        IncomeBonus = incomeBonus;
        GiftBoxBonus = giftBoxBonus;
        ProductionTimeBonus = productionTimeBonus;
    }
}
