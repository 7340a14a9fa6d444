// Stand-in for the Unity engine's Social API (the platform's sign-in and achievements service).
// Signing in signs in the device's user: the one the GAME_SIGNIN_USER setting (environment variable)
// names, else the device's own account (from its device id). As the platform does, once the player
// has signed out, the sign-in the game asks for at its start (in the first scene) is declined until
// the player signs in from within the game; the device (its data folder) keeps that state.
// Achievements reported are kept and loaded back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		bool completed { get; }
	}

	public class LocalUser : ILocalUser
	{
		string signedInOn;   // the device signed in
		public bool authenticated { get { return signedInOn == Application.persistentDataPath; } }
		public string id
		{
			get
			{
				if (!authenticated) return "";
				string setting = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER");
				return string.IsNullOrEmpty(setting) ? "g-" + SystemInfo.deviceUniqueIdentifier : setting;
			}
		}
		public void Authenticate(Action<bool> callback)
		{
			callback?.Invoke(SignIn());
		}

		static string SignedOutFile { get { return Path.Combine(Application.persistentDataPath, "signed-out"); } }

		bool SignIn()
		{
			if (File.Exists(SignedOutFile))
			{
				if (SceneManager.GetActiveScene().buildIndex == 0)
				{
					Debug.Log("[Social] sign-in at start declined: the player signed out");
					return false;
				}
				File.Delete(SignedOutFile);
			}
			signedInOn = Application.persistentDataPath;
			return true;
		}

		internal void SignOut()
		{
			signedInOn = null;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(SignedOutFile, "");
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
		public static void SignOut() { user.SignOut(); }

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
	}
}
