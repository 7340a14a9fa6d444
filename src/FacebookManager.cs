/*
 * Wraps the Facebook Unity SDK in static methods for the game's login, friend list, profile data,
 * invites and purchase events. Initialization finishes in OnInitComplete, which makes sure the
 * friend cache exists and refreshes the access token. Logging in with HandleLoginResult links the
 * account on the server and loads the player's own record. A friend fetch rebuilds the friend list
 * with the player's record first, then sends every friend id to the server. The server's scores
 * are then merged in by id and sorted for the league panel. All state is static and shared, and
 * ClearCache resets it on logout.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookManager
{
	/// <summary>
	/// Stays null until InitCache runs from OnInitComplete, so friend handlers that add to it rely
	/// on initialization having finished first.
	/// </summary>
	private static List<FacebookFriendData> friends;
	public static List<FacebookFriendData> Friends {
		get {
			return friends;
		}
	}
	/// <summary>
	/// Created by FetchCurrentPlayerFbData with IsCurrentPlayer set, which keeps it at the top in
	/// SortFriends and lets GetFriendWithId find it before the friend list.
	/// </summary>
	public static FacebookFriendData CurrentPlayerFbData;

	/// <summary>
	/// Only one pending callback is held, so a second LoginForExtraPermissions call before the
	/// first result replaces the earlier callback.
	/// </summary>
	private static Action<bool> onLoginFriendsCallback;

	/// <summary>
	/// Set only after a friend fetch completes and cleared by ClearCache, so later
	/// GetFacebookFriends calls skip the network and reuse the cached list.
	/// </summary>
	private static bool FriendsFetched = false;

	public static void InitFacebook ()
	{
		// When the SDK is already initialized, OnInitComplete is run directly so the cache setup
		// and token refresh still happen.
		if (IsInitialized ()) {
			// already initialized
			CrashManager.LogCrashlytics ("Facebook already initialized!");
			OnInitComplete ();
		} else {
			FB.Init(OnInitComplete, null);
		}
	}


	private static void OnFetchAppLinkData(IAppLinkResult result)
	{
	}

	private static void OnInitComplete()
	{
		FB.Mobile.FetchDeferredAppLinkData (
			delegate (IAppLinkResult result) {
				OnFetchAppLinkData(result);
			}
		);

		string alertString = string.Format("Facebook init complete. Is initialized: {0}, Is logged in: {1}. Facebook ID: {2}", IsInitialized(), IsFacebookLoggedIn(), GetFacebookId());
		if (!Application.isEditor) {
			CrashManager.LogCrashlytics (alertString);
		}
		if (!Application.isEditor) {
			FB.ActivateApp ();
		}
		// Creates the friend list only if it is missing, so calling init again keeps any friends
		// already loaded.
		InitCache ();

		FB.Mobile.RefreshCurrentAccessToken(RefreshCallback);
	}

	public static bool HasUserFriendsPermissions()
	{
		// Checks the granted permissions of the current token by exact ordinal match against the
		// friends permission.
		IEnumerable<string> permissions = AccessToken.CurrentAccessToken.Permissions;
		foreach (string perm in permissions) {
			if (string.CompareOrdinal (perm, "user_friends") == 0) {
				return true;
			}
		}
		return false;
	}

	private static void RefreshCallback(IAccessTokenRefreshResult result)
	{
		if (result == null) {
			return;
		}

		if (FB.IsLoggedIn && result.AccessToken != null) {
			Debug.Log ("Expiration time for current access token : " + result.AccessToken.ExpirationTime);
		}
	}

	private static void InitCache ()
	{
		if (friends == null) {
			friends = new List<FacebookFriendData> ();
		}
	}

	public static void ClearCache()
	{
		friends = new List<FacebookFriendData> ();
		FriendsFetched = false;
		onLoginFriendsCallback = null;
	}


	#region LOGIN

	public static void LoginAndLinkToServer ()
	{
		// Returns without effect when a session already exists, so the server link in
		// HandleLoginResult happens only on a fresh login.
		if (IsFacebookLoggedIn ()) {
			return;
		}

		List<string> perms = new List<string> () { 
			"public_profile",
			"user_friends"
		};
		FB.LogInWithReadPermissions (perms, HandleLoginResult);
	}

	public static void LoginForExtraPermissions(Action<bool> onFinished=null)
	{
		// When the friends permission is already granted, the callback gets true at once and no
		// login dialog is shown.
		if (HasUserFriendsPermissions()) {
			if (onFinished != null) {
				onFinished (true);
			}
			return;
		}

		onLoginFriendsCallback = onFinished;
		List<string> perms = new List<string> () { 
			"public_profile",
			"user_friends"
		};
		FB.LogInWithReadPermissions (perms, HandleLoginWithFriendsResult);
	}

	#endregion

	#region PLAYER INFO

	private static void FetchCurrentPlayerFbData()
	{
		// The callback runs only when the request succeeds, so on error CurrentPlayerFbData keeps
		// its previous value, possibly null.
		GetCurrentPlayerInfo (delegate (string id, string name) {
			CurrentPlayerFbData = new FacebookFriendData (name, id);
			CurrentPlayerFbData.IsCurrentPlayer = true;
		});
	}

	public static void GameLoadingCompleted()
	{
		if (!IsFacebookLoggedIn ()) {
			return;
		}
		FetchCurrentPlayerFbData ();
	}

	public static void GetCurrentPlayerInfo (Action<string, string> callback)
	{
		// The query also asks for a picture, but GetPlayerInfoResultHandler reads only the id and
		// first name.
		string apiQuery = "/me?fields=id,first_name,picture.width(120).height(120)";

		FB.API (apiQuery, HttpMethod.GET, delegate (IGraphResult result) {
			GetPlayerInfoResultHandler (result, callback);
		});
	}

	private static void GetPlayerInfoResultHandler (IGraphResult result, Action<string, string> callback)
	{
		if (result.Error != null) {
			Debug.LogError (result.Error);
			return;
		}

		string name;
		Utilities.TryGetValue (result.ResultDictionary, "first_name", out name);

		string id;
		Utilities.TryGetValue (result.ResultDictionary, "id", out id);

		callback.Invoke (id, name);
	}

	#endregion

	#region GET FRIENDS

	public static void GetFacebookFriends (Action callback)
	{
		if (!IsFacebookLoggedIn ()) {
			return;
		}

		if (FriendsFetched) {
			callback.Invoke ();
			return;
		}

		// Requests one page of at most 100 friends, and no further pages are requested.
		string apiQuery = "/me/friends?fields=id,first_name&limit=100";

		// Order matters: the list is rebuilt before the caller's callback runs. The server scores
		// request then uses that list, and only afterwards is the fetch marked done.
		FB.API (apiQuery, HttpMethod.GET, delegate (IGraphResult result) {
			HandleGetFriendsResult (result);
			if (callback != null) {
				callback.Invoke ();
			}
			GetFacebookFriendScores ();
			FriendsFetched = true;
		});
	}

	public static void GetFacebookProfilePicture (string userId, Action<Texture> callback)
	{
		// The callback is invoked only when a texture comes back without error, so callers get
		// nothing on failure.
		FB.API (GraphUtil.GetPictureQuery(userId, 128, 128), HttpMethod.GET,  delegate (IGraphResult result) {
			if (result.Error != null) {
				Debug.LogError(result.Error + ": for FB user " + userId);
				return;
			}
			
			if(result.Texture == null){
				Debug.Log ("LoadFriendImg: No Texture returned");
				return;
			}
			
			callback.Invoke (result.Texture);
		});
	}

	#endregion

	#region LOGOUT

	public static void LogoutFacebook()
	{
		if (!IsFacebookLoggedIn ()) {
			return;
		}
		FB.LogOut ();
		ClearCache ();
	}

	#endregion

	#region SEND INVITES

	public static void SendFacebookInvites()
	{
		if (!IsFacebookLoggedIn ()) {
			return;
		}

		// Opens the SDK's request dialog with fixed message, title and data strings, and its
		// outcome is reported by HandleInvitesResult.
		FB.AppRequest(
			"Join me in dream hospital",
			null,
			null,
			null,
			0,
			"Message title",
			"Message data",
			delegate (IAppRequestResult result) {
				HandleInvitesResult (result);
			}
		);
	}

	#endregion

	public static void GetFacebookFriendScores()
	{
		// The id array has the same length as Friends, so a null entry leaves a null id at its
		// position.
		string[] ids = new string[Friends.Count];
		for (int i = 0; i < Friends.Count; i++) {
			if (Friends [i] != null) {
				ids [i] = Friends [i].FacebookId;
			}
		}

		ServerCommunicator.Instance.RequestGetFacebookLeaderboard (ids);
	}

	/// <summary>
	/// Applies scores and names from the server to matching friends, sorts them, and tells the
	/// league panel to refresh.
	/// </summary>
	public static void HandleServerFacebookLeaderboard(List<LeaderboardPlayerContainer> players)
	{
		if (players == null || players.IsEmpty ()) {
			return;
		}
			
		for (int i = 0; i < players.Count; i++) {
			LeaderboardPlayerContainer player = players [i];
			if (player == null) {
				return;
			}
			UpdateFriendFromServer (player.FacebookId, player.Score, player.Name);
		}

		SortFriends ();

		UIController.Instance.LeaguePanel.ServerFacebookDataArrived ();
	}

	#region SETGET

	public static string GetFacebookId()
	{
		// In the editor a logged-in user gets an id built from the device id instead of the SDK
		// user id.
		if (Application.isEditor) {
			if (!IsFacebookLoggedIn ()) {
				return null;
			}
			return GetEditorFacebookId ();
		}

		if (IsFacebookLoggedIn () && AccessToken.CurrentAccessToken != null) {
			string userId = AccessToken.CurrentAccessToken.UserId;
			return userId;
		}

		return null;
	}

	private static string GetEditorFacebookId()
	{
		return "fb_" + ServerSettings.GetDeviceId (); // must not be FB.UserId, because it is empty in editor
	}

	public static bool IsInitialized ()
	{
		return FB.IsInitialized;
	}

	public static bool IsFacebookLoggedIn() {
		return FB.IsLoggedIn;
	}

	#endregion


	#region MISC

	private static void SortFriends()
	{
		if (friends == null) {
			return;
		}
		
		// Puts the current player first and then orders by descending score; for example scores
		// 50, 120 and 80 sort to 120, 80 and 50.
		friends.Sort (delegate (FacebookFriendData f1, FacebookFriendData f2) {
			if (f1.IsCurrentPlayer != f2.IsCurrentPlayer) {
				return f1.IsCurrentPlayer ? -1 : 1; // maintain current player at the top
			}
			return f2.Score.CompareTo (f1.Score);
		});
	}

	/// <summary>
	/// Ids not found in the friend list or as the current player are logged and ignored; found
	/// entries get both score and name overwritten.
	/// </summary>
	private static void UpdateFriendFromServer(string id, long score, string playerName)
	{
		if (id == null) {
			return;
		}
		
		FacebookFriendData friend = GetFriendWithId (id);
		
		if (friend == null) {
			Debug.LogError ("Couldn't update score for friend with ID " + id + "! Friend not found!");
			return;
		}

		friend.Score = (long)score;
		friend.PlayerName = playerName;
	}

	private static FacebookFriendData GetFriendWithId(string id)
	{
		if (id == null || Friends == null) {
			return null;
		}

		if (CurrentPlayerFbData != null && string.Compare (id, CurrentPlayerFbData.FacebookId) == 0) {
			return CurrentPlayerFbData;
		}

		for (int i = 0; i < Friends.Count; i++) {
			if (string.Compare (id, Friends [i].FacebookId) == 0) {
				return Friends [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Builds the current player plus 25 fake friends; with Unity's integer Random.Range(1, 9)
	/// returning 1 to 8, friend 3 gets a score from 31 to 38.
	/// </summary>
	private static List<FacebookFriendData> CreateDummyData()
	{
		List<FacebookFriendData> list = new List<FacebookFriendData> ();
		list.Add (new FacebookFriendData (PlayerProfile.CurrentPlayer.Name, string.Empty){ IsCurrentPlayer = true});
		for (int i = 0, max = 25; i < max; i++) {
			FacebookFriendData f = new FacebookFriendData ("Friend " + i, "id_" + i);
			f.Score = (i*10) + UnityEngine.Random.Range(1, 9);
			list.Add (f);
		}

		return list;
	}

	#endregion

	#region LOG EVENTS

	/// <summary>
	/// Facebook method to log purchases, which can then be used to track cost per install
	/// </summary>
	public static void LogFBPurchaseEvent(string dollarPrice, float price, string name, string currencyCode, bool success)
	{
		// Debug and test builds send no purchase events.
		if (HossimSettings.IsDebug || HossimSettings.IsTesting) {
			return;
		}

		// An unparsable or non-positive dollar price leaves the value to sum as null; for example
		// "4.99" is sent as 4.99 but "abc" parses to 0 and is sent as null.
		float dollar;
		float.TryParse (dollarPrice, out dollar);
		float? dollarPriceFloat = null;
		if (dollar > 0) {
			dollarPriceFloat = dollar;
		}

		var parameters = new Dictionary<string, object>();
		parameters["fb_iap_name"] = name;
		parameters["fb_purchase_price"] = price;
		parameters["fb_purchase_currency"] = currencyCode;
		parameters["fb_player_name"] = PlayerProfile.CurrentPlayer.Name;
		parameters["fb_player_id"] = PlayerProfile.CurrentPlayer.FriendlyId;
		parameters["fb_purchase_successful"] = success;

		FB.LogAppEvent(
			"fb_mobile_purchase",
			dollarPriceFloat,
			parameters);
	}

	#endregion

	#region INTERNAL CALLBACKS

	protected static void HandleLoginResult (IResult result)
	{
		if (result == null) {
			return;
		}
		
		// Outcomes are checked in order: error, cancellation, then a non-empty raw result counts
		// as success, and anything else is shown as a linking error.
		if (!string.IsNullOrEmpty (result.Error)) {
			if (UIController.Instance != null) {
				UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_ERROR_LINKING_TEXT"));
			}
		} else if (result.Cancelled) {
			if (UIController.Instance != null) {
				UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_LINKING_CANCELLED_TEXT"));
			}
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			if (UIController.Instance != null) {
				UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_LINKEDTOFB_TEXT"));
			}
			// Server linking is skipped in local play, but the player's own Facebook record is
			// still fetched.
			if (!GameStateManager.LocalPlay) {
				ServerCommunicator.Instance.RequestLinkFacebook ();
			}
			FetchCurrentPlayerFbData ();
		} else {
			if (UIController.Instance != null) {
				UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_ERROR_LINKING_TEXT"));
			}
		}
	}

	/// <summary>
	/// Mirrors HandleLoginResult but does not link on the server, and it always resolves the
	/// pending friends-login callback with success or failure.
	/// </summary>
	private static void HandleLoginWithFriendsResult (IResult result)
	{
		if (result == null) {
			InvokeFriendsLoginCallback (false);
			return;
		}
		
		if (!string.IsNullOrEmpty (result.Error)) {
			if (UIController.Instance != null) {
				UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_ERROR_LINKING_TEXT"));
			}
			InvokeFriendsLoginCallback (false);
		} else if (result.Cancelled) {
			if (UIController.Instance != null) {
				UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_LINKING_CANCELLED_TEXT"));
			}
			InvokeFriendsLoginCallback (false);
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			if (UIController.Instance != null) {
				UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_LINKEDTOFB_TEXT"));
			}
			InvokeFriendsLoginCallback (true);
		} else {
			if (UIController.Instance != null) {
				UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_ERROR_LINKING_TEXT"));
			}
			InvokeFriendsLoginCallback (false);
		}
	}

	/// <summary>
	/// Clears the slot after invoking, so each stored callback runs at most once.
	/// </summary>
	private static void InvokeFriendsLoginCallback (bool result)
	{
		if (onLoginFriendsCallback != null) {
			onLoginFriendsCallback (result);
			onLoginFriendsCallback = null;
		}
	}

	protected static void HandleInvitesResult (IResult result)
	{
		if (result == null) {
			return;
		}
		
		if (!string.IsNullOrEmpty (result.Error)) {
			UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_ERROR_INVITINGFRIENDS_TEXT"));
		} else if (result.Cancelled) {
			UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_INVITE_CANCELLED_TEXT"));
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			UIController.Instance.ShowInfoMessage (LocalizationManager.GetText ("INFOMESSAGES_INVITES_SENT_TEXT"));
		} else {
			//Share dialog closed.
		}
		Debug.Log (result.RawResult);
	}
	
	private static void HandleGetFriendsResult (IGraphResult result)
	{
		if (result == null) {
			return;
		}

		if (result.Error != null) {
			Debug.LogError (result.Error);
			return;
		}
		
		// Rebuilds the list from scratch with the current player's record first, if it has been
		// loaded, followed by each friend in the order returned.
		friends.Clear ();
		if (CurrentPlayerFbData != null) {
			friends.Add(CurrentPlayerFbData); // add current player's facebook data
		}
		
		object list;
		if (result.ResultDictionary.TryGetValue ("data", out list)) {
			List<object> dataList = (List<object>)list;
			
			for (int i = 0; i < dataList.Count; i++) {
				Dictionary<string, object> d = (Dictionary<string, object>)dataList [i];
				
				// Missing fields in an entry fall back to whatever Utilities.TryGetValue leaves in
				// the output values.
				string name = string.Empty;
				string id = string.Empty;
				Utilities.TryGetValue (d, "first_name", out name);
				Utilities.TryGetValue (d, "id", out id);
				
				FacebookFriendData f = new FacebookFriendData(name, id);
				friends.Add (f);
			}
		}
	}

	public static void HandlePublishScoreResult(IGraphResult result)
	{
		if (result == null) {
			return;
		}
		
		if (result.Error != null) {
			CrashManager.LogException ("PublishFbScore", result.Error);
			return;
		}
		
		Debug.Log (result.RawResult);
	}
	
	/// <summary>
	/// Reads each entry's score and the id inside its nested user object. UpdateFriendFromServer
	/// then applies them, which also replaces the stored name with an empty string.
	/// </summary>
	public static void HandleScoresResult(IGraphResult result)
	{
		if (result == null) {
			return;
		}
		
		if (result.Error != null) {
			Debug.LogError (result.Error);
			return;
		}
		Debug.Log (result.RawResult);
		object list;
		if (result.ResultDictionary.TryGetValue ("data", out list)) {
			List<object> dataList = (List<object>)list;
			
			for (int i = 0; i < dataList.Count; i++) {
				Dictionary<string, object> d = (Dictionary<string, object>)dataList [i];
				
				long score;
				Utilities.TryGetValue (d, "score", out score);
				
				object u;
				d.TryGetValue ("user", out u);
				
				string id = string.Empty;
				Dictionary<string, object> user = (Dictionary<string, object>)u;
				Utilities.TryGetValue (user, "id", out id);
			
				UpdateFriendFromServer (id, score, string.Empty);
			}
		}
	}
	#endregion
}
