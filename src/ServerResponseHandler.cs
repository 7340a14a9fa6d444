//---------------------------------------------------------
// INCLUDES
//---------------------------------------------------------
using UnityEngine;
using System;
using Newtonsoft.Json;

/// <summary>
/// Class <c>ServerResponseHandler</c> is a class responsible for handling server
/// responses.
/// </summary>
public class ServerResponseHandler
{
    #region CONSTANTS
    #endregion

    #region VARIABLES
    /// <summary>
    /// Holds the one shared handler. It stays null until the Instance getter first runs, and after
    /// that every caller gets this same object.
    /// </summary>
    private static ServerResponseHandler instance = null;
    #endregion
    #region PROPERTIES
    #endregion
    #region SYSTEM METHODS

    #endregion
    #region CUSTOM METHODS
    /// <summary>
    /// Singleton accessor property.
    /// </summary>
    public static ServerResponseHandler Instance
    {
        get
        {
            // The handler is created lazily on the first read of Instance. It holds no state
            // besides this reference, so the object itself is just a dispatcher with nothing to
            // initialise.
            if (instance == null)
            {
                instance = new ServerResponseHandler();
            }

            return instance;
        }
    }

    #endregion
    #region EVENT HANDLERS

    /// <summary>
    /// Method <c>HandleResponse</c> is a dispather method that forwards the
    /// responce message to a proper handler.
    /// </summary>
    /// <param name="response">Server response message</param>
    public void HandleResponse(ServerResponseMessage response)
    {
        // A null response is dropped silently before any logging. Every handler below repeats its
        // own null and MessageType guard, so each one also stays inert if it is called with a
        // message of the wrong kind.
        if (response == null) return;

        // In the editor, every type except Ping is written to the Unity log with its success flag
        // and the raw Data. On devices only the message type name goes to
        // CrashManager.LogCrashlytics, never the payload.
        if (Application.isEditor)
        {
            string logMessage = string.Format("{0} response received. {1}. Data: {2}",
                                              response.MessageType, (response.Success ? "Success" : "Failure"), response.Data);

            if (response.MessageType != ServerMessageType.Ping)
            {
                Debug.Log(logMessage);
            }
        }
        else
        {
            CrashManager.LogCrashlytics("Received message of type " + response.MessageType);
        }

        // Routes on MessageType alone. A type with no case here falls through and is ignored
        // without any error or log beyond the one above. Success is not checked here; each handler
        // decides what a failed response means for its own system.
        switch (response.MessageType)
        {
            case ServerMessageType.Login:
                HandleLoginResponse(response);
                break;
            case ServerMessageType.Register:
                HandleRegisterResponse(response);
                break;
            case ServerMessageType.Hospital_Update:
                HandleUpdateHospitalResponse(response);
                break;
            case ServerMessageType.Ping:
                HandlePingResponse(response);
                break;
            case ServerMessageType.City_Get:
                HandleGetCityResponse(response);
                break;
            case ServerMessageType.Hospital_Neighbour_Get:
                HandleGetNeighbourResponse(response);
                break;
            case ServerMessageType.Player_Name_Change:
                HandleNameChangeResponse(response);
                break;
            case ServerMessageType.Refresh_Session:
                HandleRefreshSessionResponse(response);
                break;
            case ServerMessageType.Get_Leaderboard:
                HandleGetLeaderboardResponse(response);
                break;
            case ServerMessageType.Get_Facebook_Leaderboard:
                HandleGetFacebookLeaderboardResponse(response);
                break;
            case ServerMessageType.Get_Event_Leaderboard:
                HandleGetEventLeaderboardResponse(response);
                break;
            case ServerMessageType.Register_Event_Participant:
                HandleRegisterEventParticipantResponse(response);
                break;
            case ServerMessageType.Get_Current_Event_Data:
                HandleGetCurrentEventResponse(response);
                break;
            case ServerMessageType.Get_Event_Calendar:
                HandleGetEventCalendarResponse(response);
                break;
            case ServerMessageType.Save_Event_Score:
                HandleSaveEventScoreResponse(response);
                break;
            case ServerMessageType.Claim_Gift:
                HandleClaimGiftResponse(response);
                break;
            case ServerMessageType.Get_League_Group:
                HandleGetLeagueGroupResponse(response);
                break;
            case ServerMessageType.Feedback_Request:
                HandleFeedbackResponse(response);
                break;
            case ServerMessageType.Player_Update:
                HandleUpdatePlayerResponse(response);
                break;
            case ServerMessageType.Link_Facebook:
                HandleLinkFacebookResponse(response);
                break;
            case ServerMessageType.Link_Google:
                HandleLinkGoogleResponse(response);
                break;
            case ServerMessageType.Autosave:
                HandleAutosaveResponse(response);
                break;
            case ServerMessageType.Sale_Info:
                HandleSaleInfoResponse(response);
                break;
            case ServerMessageType.Timed_Content_Info:
                HandleTimedContentInfoResponse(response);
                break;
            case ServerMessageType.Ab_Group_Settings:
                HandleAbGroupSettingsResponse(response);
                break;
        }
    }

    /// <summary>
    /// Method <c>HandleLoginResponse</c> notifies the login controller about a
    /// login response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleLoginResponse(ServerResponseMessage response)
    {
        // Unlike most handlers, login parses Data before looking at Success, because the failure
        // branch needs the maintenance, update, session and register flags from the same
        // container.
        if (response == null || response.MessageType != ServerMessageType.Login) return;

        LoginResponseData responseData = null;
        // Any parse error is logged and swallowed, and so is a null Data, whose ToString call
        // throws inside this try. In both cases responseData stays null, so the check below turns
        // every bad payload into one exception.
        try
        {
            responseData = JsonConvert.DeserializeObject<LoginResponseData>(response.Data.ToString());
        }
        catch (Exception e)
        {
            Debug.LogError("Error parsing login response data: " + e.Message);
        }
        if (responseData == null)
        {
            // This exception is not caught here, so it leaves HandleResponse and reaches whoever
            // delivered the message. Login is the only handler shown that treats unparseable data
            // as fatal.
            throw new Exception("Server sent bad data - couldn't parse login response data!");
        }

        // On success, local play is switched off and the logged-in flag is set before the hospital
        // is loaded. From outside the game scene the hospital loads with true and the login UI is
        // told the data arrived. Inside the game scene it loads with false and the player is sent
        // back to their own hospital.
        if (response.Success)
        {
            GameStateManager.LocalPlay = false;
            GameStateManager.Instance.IsLoggedIn = true;
            if (!SceneController.IsCurrentSceneGame())
            {
                LoginController.LoadHospitalFromLoginResponse(responseData, true);
                LoginUIController.Instance.HospitalDataFetched();
                PlayerPrefsManager.SetLocalPlayFlag(false);
                FabricAnswersManager.LogLoginEvent();
            }
            else
            {
                LoginController.LoadHospitalFromLoginResponse(responseData, false);
                GameLoopController.Instance.ReturnToOwnHospital();
            }
            // Clears the neighbour manager's dataRequested flag after either success path, so
            // neighbour data can be requested again for the newly loaded session.
            NeighbourRequestManager.Instance.dataRequested = false;
        }
        else
        {
            // Failure reasons are tried in a fixed order: maintenance, then forced update, then an
            // existing session. Those three only show login-screen UI while outside the game
            // scene. ShouldRegister is acted on in any scene, and a failure with none of these
            // flags set does nothing.
            if (responseData.IsMaintenance && !SceneController.IsCurrentSceneGame())
            {
                LoginUIController.Instance.ServerMaintenance();
            }
            else if (responseData.ShouldUpdateGame && !SceneController.IsCurrentSceneGame())
            {
                LoginUIController.Instance.GameShouldUpdate();
            }
            else if (responseData.ActiveSessionExists && !SceneController.IsCurrentSceneGame())
            {
                LoginUIController.Instance.ActiveSessionExists();
            }
            else if (responseData.ShouldRegister)
            {
                // Starts registration. A successful Register response then calls RequestLogin (see
                // HandleRegisterResponse), so the login flow resumes through this same handler.
                ServerCommunicator.Instance.RequestRegister();
            }
        }
    }

    /// <summary>
    /// Method <c>HandleRegisterResponse</c> notifies the login controller about
    /// a hospital creation response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleRegisterResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Register) return;

        // Success is followed at once by a fresh login request, because the account only becomes
        // usable through the login response path. Failure only reaches the player while the login
        // UI is active.
        if (response.Success)
        {
            ServerCommunicator.Instance.RequestLogin();
            FabricAnswersManager.LogRegistrationEvent();
        }
        else
        {
            if (!SceneController.IsCurrentSceneGame())
            {
                LoginUIController.Instance.FailedToRegister();
            }
        }
    }

    /// <summary>
    /// Method <c>HandleUpdateHospitalResponse</c> receives a hospital update
    /// response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleUpdateHospitalResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Hospital_Update) return;
    }

    /// <summary>
    /// Method <c>HandleGetCityResponse</c> notifies the neighbour request
    /// manager about a city response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleGetCityResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.City_Get) return;

        // Parsed without looking at Success. Only a null parse result stops the neighbour list
        // from being forwarded.
        GetCityResponseData responseData = JsonConvert.DeserializeObject<GetCityResponseData>(response.Data.ToString());
        if (responseData != null)
        {
            NeighbourRequestManager.Instance.CityDataArrived(responseData.CityNeighbours);
        }
    }

    /// <summary>
    /// Method <c>HandleGetNeighbourResponse</c> notifies the neighbour request
    /// manager about a neighbour response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleGetNeighbourResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Hospital_Neighbour_Get) return;

        // On success the newer format is tried first: an object that carries player_id next to a
        // hospital. If that object is null or has no hospital, the whole Data is parsed again
        // below as a bare HospitalContainer.
        if (response.Success)
        {
            GetNeighbourResponseData responseData = JsonConvert.DeserializeObject<GetNeighbourResponseData>(response.Data.ToString());
            if (responseData != null && responseData.HospitalContainer != null)
            {
                NeighbourRequestManager.Instance.NeighbourDataArrived(responseData.HospitalContainer, responseData.PlayerId);
            }
            else
            {
                //fall back to old response format so older versions of the Game can visit new hospitals
                HospitalContainer oldResponse = JsonConvert.DeserializeObject<HospitalContainer>(response.Data.ToString());
                NeighbourRequestManager.Instance.NeighbourDataArrived(oldResponse, null); //ID will be null, so no stored data will be shown (can't be reported/flagged).
            }
        }
        else
        {
            // Any failed neighbour fetch, whatever its reason, is reported to the manager without
            // parsing Data.
            NeighbourRequestManager.Instance.FetchingNeighbourFailed();
        }
    }

    /// <summary>
    /// Method <c>HandleNameChangeResponse</c> notifies the player name dialog
    /// about a name change response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleNameChangeResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Player_Name_Change) return;
        // The name dialog is only reached through UIController, so name-change replies are ignored
        // outside the game scene.
        if (!SceneController.IsCurrentSceneGame()) return;

        NameChangeResponseData responseData = JsonConvert.DeserializeObject<NameChangeResponseData>(response.Data.ToString());
        // Starts from an empty error so the dialog always gets a string. GetNameError also returns
        // an empty string when the server sent no name errors. For example, a success with no data
        // reaches the dialog as (true, "").
        string namechangeError = string.Empty;
        if (responseData != null)
        {
            namechangeError = responseData.GetNameError();
        }
        UIController.Instance.PlayerNameDialog.ServerRespondedToNameChange(response.Success, namechangeError);
    }

    /// <summary>
    /// Method <c>HandlePingResponse</c> notifies the game loop controller about
    /// a ping response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandlePingResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Ping) return;

        // Parsed whether or not the ping succeeded. When the parse yields null, both flags stay
        // false, so the game loop treats it as neither maintenance nor a lost session.
        PingResponseData responseData = JsonConvert.DeserializeObject<PingResponseData>(response.Data.ToString());

        bool isMaintenance = false;
        bool lostSession = false;
        if (responseData != null)
        {
            isMaintenance = responseData.IsMaintenance;
            lostSession = responseData.HasLostSession;
        }

        // Ping results only matter inside the game scene. Elsewhere they are parsed and then
        // discarded.
        if (SceneController.IsCurrentSceneGame())
        {
            GameLoopController.Instance.PingRequestHandled(response.Success, isMaintenance, lostSession);
        }
    }

    /// <summary>
    /// Method <c>HandleRefreshSessionResponse</c> notifies the game loop controller
    /// about a refresh session response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleRefreshSessionResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Refresh_Session) return;

        // Data is required here because the time spent away and the server UTC time both come from
        // it. A null payload raises an exception instead of being silently skipped.
        if (response.Data == null)
        {
            throw new Exception("Server sent bad data - no response data for session refresh!");
        }

        RefreshSessionResponseData responseData = JsonConvert.DeserializeObject<RefreshSessionResponseData>(response.Data.ToString());
        // The refresh result is only delivered while a GameLoopController instance exists.
        // Success, time away and current UTC are passed together so the loop can act on all three
        // at once.
        if (GameLoopController.Instance != null)
        {
            GameLoopController.Instance.SessionRefreshed(response.Success, responseData.TimeSpentAway, responseData.CurrentUtc);
        }
    }

    /// <summary>
    /// Method <c>HandleFeedbackResponse</c> notifies the feedback dialog about
    /// a feedback request response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleFeedbackResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Feedback_Request) return;
        // The feedback dialog is reached through UIController, so it is only notified in the game
        // scene, and only with the success flag.
        if (!SceneController.IsCurrentSceneGame()) return;

        UIController.Instance.FeedbackDialog.ServerRespondedToFeedbackRequest(response.Success);
    }

    /// <summary>
    /// Method <c>HandleGetLeaderboardResponse</c> notifies the neighbour request 
    /// manager about a leaderboard response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleGetLeaderboardResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Get_Leaderboard) return;
        if (!SceneController.IsCurrentSceneGame()) return;

        // The parsed container goes to the neighbour manager as it is, even if it is null.
        GetLeaderboardResponseData responseData = JsonConvert.DeserializeObject<GetLeaderboardResponseData>(response.Data.ToString());
        NeighbourRequestManager.Instance.LeaderboardDataArried(responseData);
    }

    /// <summary>
    /// Method <c>HandleGetFacebookLeaderboardResponse</c> notifies the Facebook
    /// manager about a Facebook leaderboard response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleGetFacebookLeaderboardResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Get_Facebook_Leaderboard) return;
        if (!SceneController.IsCurrentSceneGame()) return;

        // Uses the same container type as the global leaderboard, but only its LeaderboardPlayers
        // list is handed to FacebookManager, and only when parsing produced a container.
        GetLeaderboardResponseData responseData = JsonConvert.DeserializeObject<GetLeaderboardResponseData>(response.Data.ToString());
        if (responseData != null)
        {
            FacebookManager.HandleServerFacebookLeaderboard(responseData.LeaderboardPlayers);
        }
    }

    /// <summary>
    /// Method <c>HandleGetLeagueGroupResponse</c> notifies the league manager
    /// about a league group response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleGetLeagueGroupResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Get_League_Group) return;
        if (!SceneController.IsCurrentSceneGame()) return;

        // The whole league container is handed over, but only when parsing produced one.
        GetLeagueResponseData responseData = JsonConvert.DeserializeObject<GetLeagueResponseData>(response.Data.ToString());
        if (responseData != null) {
            LeagueManager.Instance.OwnGroupDataArrived(responseData);
        }
    }

    /// <summary>
    /// Method <c>HandleGetEventLeaderboardResponse</c> notifies the city event
    /// manager about a leaderboard response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleGetEventLeaderboardResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Get_Event_Leaderboard) return;
        if (!SceneController.IsCurrentSceneGame()) return;

        // Same container type as the global and Facebook leaderboards, but it is routed to
        // CityEventManager instead.
        GetLeaderboardResponseData responseData = JsonConvert.DeserializeObject<GetLeaderboardResponseData>(response.Data.ToString());
        CityEventManager.LeaderboardDataArrived(responseData);
    }

    /// <summary>
    /// Method <c>HandleRegisterEventParticipantResponse</c> notifies the city event
    /// manager about a register event paraticpant response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleRegisterEventParticipantResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Register_Event_Participant) return;
        if (!SceneController.IsCurrentSceneGame()) return;

        // Success and the parsed data are passed together, so CityEventManager gets the
        // registration outcome even when the payload is empty.
        RegisterEventParticipantResponseData responseData = JsonConvert.DeserializeObject<RegisterEventParticipantResponseData>(response.Data.ToString());
        CityEventManager.EventRegistrationResponseArrived(response.Success, responseData);
    }

    /// <summary>
    /// Method <c>HandleGetCurrentEventResponse</c> notifies the city event
    /// manager about a current event data response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleGetCurrentEventResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Get_Current_Event_Data) return;
        if (!SceneController.IsCurrentSceneGame()) return;

        GetCurrentEventResponseData responseData = JsonConvert.DeserializeObject<GetCurrentEventResponseData>(response.Data.ToString());
        CityEventManager.CurrentEventDataRefreshed(responseData);
    }

    /// <summary>
    /// Method <c>HandleGetEventCalendarResponse</c> notifies the city event
    /// manager about a event calendar data response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleGetEventCalendarResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Get_Event_Calendar) return;
        if (!SceneController.IsCurrentSceneGame()) return;

        GetEventCalendarResponseData responseData = JsonConvert.DeserializeObject<GetEventCalendarResponseData>(response.Data.ToString());
        CityEventManager.EventCalendarDataArrived(responseData);
    }

    /// <summary>
    /// Method <c>HandleSaveEventScoreResponse</c> notifies the city event
    /// manager about a save event score response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleSaveEventScoreResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Save_Event_Score) return;
        if (!SceneController.IsCurrentSceneGame()) return;

        // A saved score comes back with the updated event leaderboard. It is fed through the same
        // CityEventManager.LeaderboardDataArrived entry point as Get_Event_Leaderboard.
        SaveEventScoreResponseData responseData = JsonConvert.DeserializeObject<SaveEventScoreResponseData>(response.Data.ToString());
        if (responseData != null) {
            CityEventManager.LeaderboardDataArrived(responseData.Leaderboard);
        }
    }

    /// <summary>
    /// Method <c>HandleClaimGiftResponse</c> receives a claim gift response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleClaimGiftResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Claim_Gift) return;

        if (!SceneController.IsCurrentSceneGame()) return;
    }

    /// <summary>
    /// Method <c>HandleUpdatePlayerResponse</c> parses an update player response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleUpdatePlayerResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Player_Update) return;

        if (response.Data != null) {
            UpdatePlayerResponseData responseData = JsonConvert.DeserializeObject<UpdatePlayerResponseData>(response.Data.ToString());
        }
    }

    /// <summary>
    /// Method <c>HandleAutosaveResponse</c> receives an autosave response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleAutosaveResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Autosave) return;
    }

    /// <summary>
    /// Method <c>HandleLinkFacebookResponse</c> notifies the linking handler
    /// about a facebook linking request response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleLinkFacebookResponse(ServerResponseMessage response)
    {
        if (response == null || response.MessageType != ServerMessageType.Link_Facebook) return;

        // Linking feedback is only shown in the game scene. Outside it, the response is dropped
        // before Data is read.
        if (!SceneController.IsCurrentSceneGame()) return;

        // Nothing is shown when Data is null or parses to null, even if Success is true.
        if (response.Data != null)
        {
            LinkFacebookResponseData responseData = JsonConvert.DeserializeObject<LinkFacebookResponseData>(response.Data.ToString());
            if (responseData != null)
            {
                if (response.Success)
                {
                    UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_LINKEDTOFB_TEXT"));
                }
                else
                {
                    // A failure that carries LinkedPlayer means the Facebook account already has a
                    // hospital. The player then chooses between that hospital and the current one.
                    // A failure without LinkedPlayer only shows a generic try-later message.
                    if (responseData.LinkedPlayer != null)
                    {
                        string hospitalExistsTitle = LocalizationManager.GetText("INFOMESSAGES_HOSPITALEXISTS_TITLE");
                        // The localized text must use its placeholders in this order: {0} name,
                        // {1} display level, {2} star icon, {3} reputation, {4} heart icon.
                        string hospitalExistsMessage = string.Format(LocalizationManager.GetText("INFOMESSAGES_HOSPITAL_ALREADYLINKED_TEXT"),
                            responseData.LinkedPlayer.PlayerName,
                            PlayerProfile.GetUserDisplayLevel(responseData.LinkedPlayer.Level),
                            UIUtil.GetInlineIcon(UIUtil.IconType.Star),
                            responseData.LinkedPlayer.Reputation,
                            UIUtil.GetInlineIcon(UIUtil.IconType.Heart));

                        // Accepting clears all stored player prefs and then closes and reloads the
                        // hospital scene with true.
                        System.Action yesAction = () =>
                        {
                            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_SUCCESSFULLY_LINKED_TEXT"));
                            PlayerPrefsManager.ClearPlayerPrefs();
                            GameLoopController.Instance.CloseHospitalSceneAndReload(true);
                        };

                        // Declining releases the autosave block, logs out of Facebook and confirms
                        // the cancellation to the player.
                        System.Action noAction = () =>
                        {
                            GameStateManager.AutosaveManuallyBlocked = false; //unblock manual autosaving
                            FacebookManager.LogoutFacebook();
                            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_LINKING_CANCELLED_TEXT"));
                        };

                        // The block is set before the dialog opens. Of the two dialog actions,
                        // only noAction clears it.
                        GameStateManager.AutosaveManuallyBlocked = true; //block manual autosaving while dialog is open
                        GenericOptionDialog.ShowDialog(hospitalExistsTitle, hospitalExistsMessage, yesAction, noAction);
                    }
                    else
                    {
                        UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_ERROR_LINKING_LATER_TEXT"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Method <c>HandleLinkGoogleResponse</c> notifies the linking handler
    /// about a google linking request response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleLinkGoogleResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Link_Google) return;

        if (!SceneController.IsCurrentSceneGame()) return;

        // Mirrors HandleLinkFacebookResponse step for step, with Google texts and a Play Games
        // sign-out in place of the Facebook logout.
        if (response.Data != null) {
            LinkGoogleResponseData responseData = JsonConvert.DeserializeObject<LinkGoogleResponseData>(response.Data.ToString());
            if (responseData != null) {
                if (response.Success) {
                    UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_LINKEDTOGOOGLE_TEXT"));
                }
                else {
                    if (responseData.LinkedPlayer != null) {
                        string hospitalExistsTitle = LocalizationManager.GetText("INFOMESSAGES_HOSPITALEXISTS_TITLE");
                        // Same placeholder order as the Facebook message: name, display level,
                        // star icon, reputation, heart icon.
                        string hospitalExistsMessage = string.Format(LocalizationManager.GetText("INFOMESSAGES_HOSPITAL_ALREADYLINKED_GOOGLE_TEXT"),
                            responseData.LinkedPlayer.PlayerName,
                            PlayerProfile.GetUserDisplayLevel(responseData.LinkedPlayer.Level),
                            UIUtil.GetInlineIcon(UIUtil.IconType.Star),
                            responseData.LinkedPlayer.Reputation,
                            UIUtil.GetInlineIcon(UIUtil.IconType.Heart));

                        System.Action yesAction = () => {
                            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_SUCCESSFULLY_LINKED_GOOGLE_TEXT"));
                            PlayerPrefsManager.ClearPlayerPrefs();
                            GameLoopController.Instance.CloseHospitalSceneAndReload(true);
                        };

                        // Declining releases the autosave block and signs out of Play Games before
                        // confirming the cancellation.
                        System.Action noAction = () => {
                            GameStateManager.AutosaveManuallyBlocked = false; //unblock manual autosaving
                            PlayGamesManager.SignOut();
                            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_LINKING_CANCELLED_GOOGLE_TEXT"));
                        };

                        GameStateManager.AutosaveManuallyBlocked = true; //block manual autosaving while dialog is open
                        GenericOptionDialog.ShowDialog(hospitalExistsTitle, hospitalExistsMessage, yesAction, noAction);
                    }
                    else {
                        UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_ERROR_LINKING_LATER_GOOGLE_TEXT"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Method <c>HandleSaleInfoResponse</c> notifies the premium sale manager
    /// about a sale info response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleSaleInfoResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Sale_Info) return;
        // A response without Data leaves the current sale unchanged.
        if(response.Data == null) return;

        SaleInfoResponseData responseData = JsonConvert.DeserializeObject<SaleInfoResponseData>(response.Data.ToString());
        if (responseData != null) {
            PremiumSaleContainer activeSaleContainer = responseData.ActiveSale;
            // When the server reports no active sale, CurrentSale is not touched, so any sale set
            // by an earlier response stays in place.
            if (activeSaleContainer != null) {
                PremiumSaleBonusContainer bonusContainer = responseData.ActiveSale.SaleBonuses;
                // Replaces the manager's sale with one built from the sale fields and the bonus
                // amounts in SaleBonuses. The constructor arguments are positional, so their order
                // must match PremiumSale's parameters.
                PremiumSaleManager.Instance.CurrentSale = new PremiumSale(activeSaleContainer.EndTime,
                                                                          activeSaleContainer.TargetPackages,
                                                                          bonusContainer.BonusDiamonds,
                                                                          bonusContainer.BonusBlueprints,
                                                                          bonusContainer.BonusBoxes,
                                                                          bonusContainer.BonusInnerWalls,
                                                                          bonusContainer.BonusOuterWalls,
                                                                          bonusContainer.BonusFloors,
                                                                          activeSaleContainer.IsOneTimeSale,
                                                                          activeSaleContainer.SaleTitle,
                                                                          activeSaleContainer.SaleDescription,
                                                                          activeSaleContainer.SaleType);
            }
        }
    }

    /// <summary>
    /// Method <c>HandleTimedContentInfoResponse</c> notifies the <c>TimedContentManager</c>
    /// about a content info response.
    /// </summary>
    /// <param name="response">Server response message</param>
    private void HandleTimedContentInfoResponse(ServerResponseMessage response) {
        if (response == null || response.MessageType != ServerMessageType.Timed_Content_Info) return;
        if (response.Data == null) return;

        // Success is not checked. The parsed container, which may be null, is handed straight to
        // TimedContentManager.
        GetTimedContentResponseData responseData = JsonConvert.DeserializeObject<GetTimedContentResponseData>(response.Data.ToString());
        TimedContentManager.Instance.UpdateTimedContent(responseData);
    }

    /// <summary>
    /// Method <c>HandleAbGroupSettingsResponse</c> initialises the A/B testing settings.
    /// </summary>
    /// <param name="response">Server response message</param>
    public void HandleAbGroupSettingsResponse(ServerResponseMessage response) {
        // This handler is public, unlike the others, so other code can feed it a response
        // directly. The type guard still rejects any message that is not Ab_Group_Settings.
        if (response == null || response.MessageType != ServerMessageType.Ab_Group_Settings) return;

        GroupSettingsResponseData responseData = JsonConvert.DeserializeObject<GroupSettingsResponseData>(response.Data.ToString());
        AbGroupTestingManager.InitAbTesting(responseData);
    }
    #endregion
}
