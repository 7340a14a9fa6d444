// Stand-in for the Unity engine's Social API (the platform's sign-in and achievements service).
// Signing in signs in one local user whose id comes from the GAME_SIGNIN_USER setting (environment
// variable); achievements reported are kept and loaded back; friend lists are empty.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
		IUserProfile[] friends { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }
		public string id { get { return authenticated ? Environment.GetEnvironmentVariable("GAME_SIGNIN_USER") ?? "local-user" : ""; } }
		public string userName { get { return authenticated ? "Player " + id : ""; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}
		public void Authenticate(Action<bool, string> callback)
		{
			authenticated = true;
			callback?.Invoke(true, null);
		}
	}

	internal class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public DateTime lastReportedDate { get; set; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public static ILocalUser localUser { get { return user; } }
		public static void SignOut() { user.authenticated = false; }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!user.authenticated) { callback?.Invoke(false); return; }
			Achievement a;
			if (!achievements.TryGetValue(achievementID, out a)) achievements[achievementID] = a = new Achievement { id = achievementID };
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			a.lastReportedDate = DateTime.UtcNow;
			Debug.Log("[Social] achievement " + achievementID + " at " + a.percentCompleted + "%");
			callback?.Invoke(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback?.Invoke(user.authenticated ? achievements.Values.Cast<IAchievement>().ToArray() : new IAchievement[0]);
		}

		public static void ShowAchievementsUI() { Debug.Log("[Social] achievements UI"); }
		public static void ShowLeaderboardUI() { Debug.Log("[Social] leaderboard UI"); }
	}
}
