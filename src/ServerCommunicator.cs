/*
 * Routes every server request through one of several transports kept in a fixed fallback order:
 * the websocket first, then, on production, three HTTP gatekeeper endpoints. A lazily created
 * singleton builds that list, points currentComm at its first entry, and forwards connect, reset,
 * close, state and send calls to it. NextCommMethod closes the current transport and advances with
 * wrap-around, and AreCommMethodsExhausted tells callers when the last one has been reached. Each
 * request method wraps a ServerMessageType and, where needed, a JSON payload in a
 * ServerRequestMessage for SendRequest. Save, purchase, score and gift calls are first filtered by
 * ShouldSendProductionUpdates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WebSocketSharp;


public class ServerCommunicator
{
    private static ServerCommunicator instance = null;

    /// <summary>
    /// Order matters: index 0 is the default, and the fallback walk follows list order.
    /// </summary>
    public List<ServerCommMethod> CommMethods;
    private ServerCommMethod currentComm;

    public static ServerCommunicator Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ServerCommunicator();
            }
            return instance;
        }
    }


    /// <summary>
    /// Building the list in the constructor gives the singleton a current transport from first
    /// access.
    /// </summary>
    public ServerCommunicator()
    {
        InitCommMethods();
    }

    #region COMM_LOGIC

    /// <summary>
    /// Rebuilds the existing list in place rather than replacing it, so outside references to
    /// CommMethods see the new entries. Off production only the socket is present, and the method
    /// ends by resetting currentComm to the first entry.
    /// </summary>
    public void InitCommMethods()
    {
        if (CommMethods == null)
        {
            CommMethods = new List<ServerCommMethod>();
        }
        else
        {
            CommMethods.Clear();
        }

        CommMethods.Add(new WebSocketCommMethod(ServerSettings.GetWsUrl(), "Socket"));

        if (ServerSettings.UsingProductionServer)
        {
            CommMethods.Add(new HttpCommMethod(ServerSettings.GetHttpUrl(), "Http-balancer"));
            CommMethods.Add(new HttpCommMethod(ServerSettings.GetDirectHttpGatekeeperUrl(), "Http-direct"));
            CommMethods.Add(new HttpCommMethod(ServerSettings.GetProxyHttpGatekeeperUrl(), "Http-proxy"));
        }


        SetDefaultCommMethod();
    }

    public void SetDefaultCommMethod()
    {
        if (CommMethods == null)
        {
            CrashManager.LogException("Application", "No server comm methods defined!");
            return;
        }
        // Always the websocket after InitCommMethods, since it is added first.
        currentComm = CommMethods[0];
    }

    public void NextCommMethod()
    {
        if (CommMethods == null)
        {
            CrashManager.LogException("Application", "No server comm methods defined!");
            return;
        }

        // Closes the outgoing transport before switching. On production, index 3 (Http-proxy)
        // wraps to 0 (Socket); off production the list has one entry, so the socket is closed and
        // then selected again.
        int currentIndex = CommMethods.IndexOf(currentComm);
        string oldComm = currentComm.GetName();
        currentComm.CloseConnection();
        int nextIndex = currentIndex + 1;
        if (nextIndex >= CommMethods.Count)
        {
            nextIndex = 0;
        }
        currentComm = CommMethods[nextIndex];
        string newComm = currentComm.GetName();
        CrashManager.LogCrashlytics(string.Format("Changing connection method from {0} to {1}.", oldComm, newComm));
    }

    /// <summary>
    /// True once the current transport is the last in the list: with four entries that is index 3,
    /// and with the single-socket list it is true straight away.
    /// </summary>
    public bool AreCommMethodsExhausted()
    {
        if(CommMethods == null)
        {
            CrashManager.LogException("Application", "No server comm methods defined!");
            return true;
        }

        int currentIndex = CommMethods.IndexOf(currentComm);

        return currentIndex >= CommMethods.Count - 1;

    }

    /// <summary>
    /// On production, updates are sent only when UsingDefaultDeviceId is true; other servers always
    /// receive them.
    /// </summary>
    private bool ShouldSendProductionUpdates()
    {
        if (ServerSettings.UsingProductionServer)
        {
            return ServerSettings.UsingDefaultDeviceId;
        }
        else
        {
            return true;
        }
    }

    public void EstablishConnection()
    {
        if (currentComm != null)
        {
            // The login timeout timer is not restarted here: the login screen retries every few
            // seconds, so the timeout covers all the attempts made with this transport.
            currentComm.EstablishConnection();
        }                   
        else
        {
            CrashManager.LogException("Application", "Server communication method is null!");
        }
    }

    public void ResetConnection()
    {
        if (currentComm != null)
        {
            currentComm.ResetConnection();
        }
        else
        {
            CrashManager.LogException("Application", "Server communication method is null!");
        }
    }

    public void CloseConnection()
    {
        if (currentComm != null)
        {
            currentComm.CloseConnection();
        }
        else
        {
            CrashManager.LogException("Application", "Server communication method is null!");
        }
    }

    public bool GetCommState()
    {
        if (currentComm != null)
        {
            return currentComm.GetCommState();
        }
        else
        {
            CrashManager.LogException("Application", "Server communication method is null!");
            return false;
        }
    }

    public void SendRequest(ServerRequestMessage request)
    {
        if (currentComm != null)
        {
            currentComm.SendRequest(request);
        }
        else
        {
            CrashManager.LogException("Application", "Server communication method is null!");
        }
    }

    /// <summary>
    /// Every change is logged, but only a ready connection outside the game scene notifies the
    /// login screen, so drops and in-game reconnects leave the login UI untouched.
    /// </summary>
    public void CommunicationChange(bool isReady)
    {
        CrashManager.LogCrashlytics("Communication ready: " + isReady);
        if (isReady && !SceneController.IsCurrentSceneGame())
        {
            LoginUIController.Instance.CommunicationEstablished();
        }      
    }

    /// <summary>
    /// Uses the transport's ToString, not GetName, and returns None when nothing is selected.
    /// </summary>
    public string GetCurrentCommString()
    {
        if(currentComm != null)
        {
            return currentComm.ToString();
        }
        return "None";
    }

    #endregion

    #region SERVER_CALLS

    /// <summary>
    /// The identity is the device id plus any linked Facebook and Google ids. With attachLocalSave,
    /// the locally saved hospital and player, and the time spent away measured against the current
    /// UTC Unix timestamp, are added to the payload.
    /// </summary>
    public void RequestLogin(bool removeOtherSessions = false, bool attachLocalSave = true)
    {        
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Login);
        string deviceId = ServerSettings.GetDeviceId();
        string fbId = FacebookManager.GetFacebookId();
        string googleId = PlayGamesManager.GetGoogleID();

        LoginRequestData requestData = new LoginRequestData(deviceId, fbId, googleId, removeOtherSessions);

        if (attachLocalSave)
        {
            HospitalContainer hospital = LoginController.GetLocalSavedHospital();
            PlayerContainer player = LoginController.GetLocalSavedPlayer();
            long timeAway = LoginController.GetLocalTimeSpentAway(TimeManager.DateTimeToUnixTimeStamp(DateTime.UtcNow));
            requestData.Hospital = hospital;
            requestData.Player = player;
            requestData.LocalTimeAway = timeAway;
        }

        request.Data = requestData.ToJson();

        SendRequest(request);
    }

    /// <summary>
    /// Registration sends only the device and Google ids; the Facebook slot is null and other
    /// sessions are not removed.
    /// </summary>
    public void RequestRegister()
    {
        string deviceId = ServerSettings.GetDeviceId();
        string googleId = PlayGamesManager.GetGoogleID();

        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Register);
        LoginRequestData requestData = new LoginRequestData(deviceId, null, googleId, false);
        request.Data = requestData.ToJson();
        SendRequest(request);
    }

    public void RequestNameChange(string newName)
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Player_Name_Change);
        request.Data = newName;
        SendRequest(request);
    }

    public void RequestSaveFeedback(string feedback)
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Feedback_Request);
        request.Data = feedback;
        SendRequest(request);
    }

    public void RequestPing()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Ping);
        request.Data = null;
        SendRequest(request);
    }

   
    /// <summary>
    /// Uses the same identity payload as login, but with no local save and without removing other
    /// sessions.
    /// </summary>
    public void RequestRefreshSession()
    {       
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Refresh_Session);
        string deviceId = ServerSettings.GetDeviceId();
        string fbId = FacebookManager.GetFacebookId();
        string googleId = PlayGamesManager.GetGoogleID();

        LoginRequestData requestData = new LoginRequestData(deviceId, fbId, googleId, false);

        request.Data = requestData.ToJson();

        SendRequest(request);
    }

    /// <summary>
    /// Session analytics end when we send a message to the server that we have paused.
    /// </summary>
    public void RequestCreateSessionAnalytics()
    {
    }

    /// <summary>
    /// In the editor the autosave is skipped when ShouldSendProductionUpdates is false; device
    /// builds always send it.
    /// </summary>
    public void RequestAutosave(HospitalContainer hospital, PlayerContainer player, HospitalAnalyticsContainer lifetimeStats, int beauty)
    {    
        if (!ShouldSendProductionUpdates() && Application.isEditor)
        {
            return;
        }
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Autosave);
        AutosaveRequestData requestData = new AutosaveRequestData(hospital, lifetimeStats, player, beauty);
        request.Data = requestData.ToJson();
      
        SendRequest(request);
    }


    /// <summary>
    /// Requests without arguments send a null Data field, so the message type alone selects the
    /// server action.
    /// </summary>
    public void RequestCityData()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.City_Get);
        request.Data = null;
        SendRequest(request);
    }

    public void RequestNeighbourData(string playerId, string facebookId)
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Hospital_Neighbour_Get);

        GetNeighbourRequestData requestData = new GetNeighbourRequestData(playerId, facebookId);

        request.Data = requestData.ToJson();

        SendRequest(request);
    }
    public void RequestSavePurchase(int premiumAmount, IapProduct purchasedProduct, bool shouldVerify)
    {
        // Purchase, event-score and gift requests are gated by ShouldSendProductionUpdates in the
        // editor and on devices alike.
        if (!ShouldSendProductionUpdates())
        {
            return;
        }

        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.SavePurchase);
        SavePurchaseRequestData requestData = new SavePurchaseRequestData(premiumAmount, purchasedProduct, shouldVerify);
        request.Data = requestData.ToJson();
        SendRequest(request);
    }

    public void RequestGetLeaderboard()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Get_Leaderboard);
        request.Data = null;
        SendRequest(request);
    }

    /// <summary>
    /// The Facebook ids are wrapped in a request object and serialised to JSON as the payload.
    /// </summary>
    public void RequestGetFacebookLeaderboard(string[] facebookIds)
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Get_Facebook_Leaderboard);
        GetFacebookLeaderboardRequestData requestData = new GetFacebookLeaderboardRequestData(facebookIds);
        request.Data = requestData.ToJson();
        SendRequest(request);
    }

    public void RequestGetLeagueGroup()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Get_League_Group);
        request.Data = null;
        SendRequest(request);
    }

    public void RequestGetEventLeaderboard()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Get_Event_Leaderboard);
        request.Data = null;
        SendRequest(request);
    }

    public void RequestRegisterEventParticipant()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Register_Event_Participant);
        request.Data = null;
        SendRequest(request);
    }

    public void RequestCurrentEventData()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Get_Current_Event_Data);
        request.Data = null;
        SendRequest(request);
    }

    public void RequestEventCalendar()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Get_Event_Calendar);
        request.Data = null;
        SendRequest(request);
    }

    public void RequestSaveEventScore(int totalScore, int[] goalScores)
    {
        if (!ShouldSendProductionUpdates())
        {
            return;
        }

        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Save_Event_Score);
        request.Data = new SaveEventScoreRequestData(totalScore, goalScores).ToJson();
        SendRequest(request);
    }

    public void RequestClaimGift(int giftId)
    {
        if (!ShouldSendProductionUpdates())
        {
            return;
        }
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Claim_Gift);
        request.Data = new ClaimGiftRequestData(giftId).ToJson();
        SendRequest(request);
    }

    public void RequestLinkFacebook()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Link_Facebook);
        // The Facebook id is read from FacebookManager at call time.
        string fbId = FacebookManager.GetFacebookId();
        request.Data = new LinkFacebookRequestData(fbId).ToJson();
        SendRequest(request);
    }

    public void RequestLinkGoogle()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Link_Google);
        string googleId = PlayGamesManager.GetGoogleID();
        request.Data = new LinkGoogleRequestData(googleId).ToJson();
        SendRequest(request);
    }

    public void RequestSaleInfo()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Sale_Info);
        request.Data = null;
        SendRequest(request);
    }


    public void RequestTimedContentInfo()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Timed_Content_Info);
        request.Data = null;
        SendRequest(request);
    }

    public void RequestAbGroupTestInfo()
    {
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Ab_Group_Settings);
        request.Data = null;
        SendRequest(request);
    }


    /// <summary>
    /// This is a DEBUG ONLY method for the functionality of DEBUG015. It will force save whatever is currently in PlayerProfile
    /// to the server. It will only be used in the UNITY EDITOR. 
    /// This may cause unexpected behaviour for the current State and must be handled carefully.
    /// Since the value will be saved as both LocalSave and ServerSave, on reload it will get
    /// refreshed as the new State value.
    /// </summary>
    public void RequestForceSaveHospital(HospitalContainer hospital)
    {
        // Runs only in the editor and reuses the Autosave message type, attaching the container
        // from AnalyticsManager.LifetimeStats.
        if (!Application.isEditor)
        {
            return;
        }
        ServerRequestMessage request = new ServerRequestMessage(ServerMessageType.Autosave);
        PlayerContainer player = PlayerContainer.PlayerToContainer(true);
        HospitalAnalyticsContainer lifetimeStats = AnalyticsManager.LifetimeStats;
        int beauty = AestheticsNeedManager.Instance.HospitalBeautyValue;
        AutosaveRequestData requestData = new AutosaveRequestData(hospital, lifetimeStats, player, beauty);
        request.Data = requestData.ToJson();

        SendRequest(request);
    }
    #endregion

}
