// Stand-in for the Facebook SDK for Unity (Facebook.Unity). Logging in signs in one local user whose
// id comes from the GAME_FACEBOOK_USER setting (environment variable; "local-user" when unset) with the
// permissions asked for; the device (its data folder, file facebook-login) keeps the login until the
// player logs out. The Graph API answers "me" with the logged-in user's id and first_name, its friends
// with the users the GAME_FACEBOOK_FRIENDS setting names (comma-separated ids), its score list empty
// (nothing posts scores), pictures with blank textures; app requests find no friend to invite and come
// back cancelled. Every callback is answered at once. App events are logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface IAppRequestResult : IResult { }
	public interface IAppLinkResult : IResult { }
	public interface IAccessTokenRefreshResult : IResult { AccessToken AccessToken { get; } }

	internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppLinkResult, IAccessTokenRefreshResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public Texture2D Texture { get; set; }
		public AccessToken AccessToken { get; set; }

		internal static Result Of(Dictionary<string, object> values)
		{
			return new Result { ResultDictionary = values, RawResult = System.Text.Json.JsonSerializer.Serialize(values) };
		}
	}

	public class AccessToken
	{
		static AccessToken current;
		static string readFrom;   // the data folder current was read from
		static string LoginFile { get { return Path.Combine(Application.persistentDataPath, "facebook-login"); } }

		public static AccessToken CurrentAccessToken
		{
			get
			{
				if (readFrom != Application.persistentDataPath)
				{
					string[] kept = File.Exists(LoginFile) ? File.ReadAllLines(LoginFile) : null;
					current = kept == null ? null : new AccessToken { UserId = kept[0], ExpirationTime = DateTime.Parse(kept[1]), Permissions = kept[2].Split(',') };
					readFrom = Application.persistentDataPath;
				}
				return current;
			}
			internal set
			{
				current = value;
				readFrom = Application.persistentDataPath;
				Directory.CreateDirectory(readFrom);
				if (value == null) File.Delete(LoginFile);
				else File.WriteAllLines(LoginFile, new[] { value.UserId, value.ExpirationTime.ToString("o"), string.Join(",", value.Permissions) });
			}
		}
		public string UserId { get; internal set; }
		public DateTime ExpirationTime { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public static class FB
	{
		const int TokenDays = 60;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static string LocalUserId
		{
			get
			{
				var id = Environment.GetEnvironmentVariable("GAME_FACEBOOK_USER");
				return string.IsNullOrEmpty(id) ? "local-user" : id;
			}
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			ServiceLog.Call("Facebook", "Init");
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() { ServiceLog.Call("Facebook", "ActivateApp"); }

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			ServiceLog.Call("Facebook", "LogAppEvent", logEvent, valueToSum, parameters);
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			ServiceLog.Call("Facebook", "LogInWithReadPermissions", permissions);
			var granted = (permissions ?? new string[0]).ToList();
			if (IsLoggedIn) granted = AccessToken.CurrentAccessToken.Permissions.Union(granted).ToList();
			AccessToken.CurrentAccessToken = new AccessToken
			{
				UserId = LocalUserId, Permissions = granted, ExpirationTime = DateTime.Now.AddDays(TokenDays)
			};
			callback?.Invoke(Result.Of(new Dictionary<string, object>
			{
				{ "user_id", LocalUserId }, { "granted_permissions", string.Join(",", granted) }
			}));
		}

		public static void LogOut()
		{
			ServiceLog.Call("Facebook", "LogOut");
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Answers "me" (or the user's own id) with id and first_name, its friends with theirs,
		/// its scores with an empty "data" list, any user's picture with a blank texture.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			ServiceLog.Call("Facebook", "API", query, method);
			Result result;
			var path = query.Split('?')[0].Trim('/').Split('/');
			string me = IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;
			string node = path[0] == "me" ? me : path[0], edge = path.Length > 1 ? path[1] : null;
			if (!IsLoggedIn)
				result = new Result { Error = "An active access token must be used to query information about the current user." };
			else if (edge == "picture")
				result = new Result { Texture = new Texture2D { name = node + " picture" }, RawResult = "" };
			else if (node != me)
				result = new Result { Error = "Unsupported get request. Object with ID '" + node + "' does not exist." };
			else if (edge == null)
				result = Result.Of(User(me));
			else if (edge == "friends")
				result = Result.Of(new Dictionary<string, object> { { "data", (Environment.GetEnvironmentVariable("GAME_FACEBOOK_FRIENDS") ?? "")
					.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => (object)User(id.Trim())).ToList() } });
			else if (edge == "scores")
				result = Result.Of(new Dictionary<string, object> { { "data", new List<object>() } });
			else
				result = new Result { Error = "Unknown path components: /" + edge };
			callback?.Invoke(result);
		}

		static Dictionary<string, object> User(string id)
		{
			return new Dictionary<string, object> { { "id", id }, { "first_name", "Player " + id } };
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			ServiceLog.Call("Facebook", "AppRequest", message, title, data);
			// The user has no friends to pick, so the request dialog is closed unsent.
			var result = Result.Of(new Dictionary<string, object> { { "cancelled", true } });
			result.Cancelled = true;
			callback?.Invoke(result);
		}

		public static class Mobile
		{
			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
			{
				ServiceLog.Call("Facebook", "FetchDeferredAppLinkData");
				callback?.Invoke(Result.Of(new Dictionary<string, object> { { "did_complete", true } }));
			}

			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				ServiceLog.Call("Facebook", "RefreshCurrentAccessToken");
				var token = AccessToken.CurrentAccessToken;
				if (token == null)
				{
					callback?.Invoke(new Result { Error = "No current access token" });
					return;
				}
				token.ExpirationTime = DateTime.Now.AddDays(TokenDays);
				var result = Result.Of(new Dictionary<string, object> { { "user_id", token.UserId } });
				result.AccessToken = token;
				callback?.Invoke(result);
			}
		}
	}

	public static class Utilities
	{
		/// <summary>Reads a value of type T from a result dictionary; false when absent or of another type.</summary>
		public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
		{
			object found;
			if (dictionary.TryGetValue(key, out found) && found is T)
			{
				value = (T)found;
				return true;
			}
			value = default(T);
			return false;
		}
	}
}
