// The start: does what the Unity engine does for the game on a device, and no more. It sets the
// data folder and the server setting, registers each scene's root objects, loads the login scene
// and steps frames; from there the game's own code logs in, loads the hospital and runs it.
using System;
using System.IO;
using UnityEngine;

public static class Host
{
	/// <summary>The login scene's root objects.</summary>
	public static readonly Type[] LoginScene =
	{
		typeof(LoginUIController), typeof(GenericAdvisorDialog), typeof(UnityMainThreadDispatcher),
		typeof(ResourcesManager), typeof(AudioManager), typeof(MobusiImplementation),
	};

	/// <summary>The hospital scene's root objects.</summary>
	public static readonly Type[] HospitalScene =
	{
		typeof(GameLoopController), typeof(GameController), typeof(UIController), typeof(ResourcesManager),
		typeof(CameraManager), typeof(AudioManager), typeof(InputManager), typeof(UISingletonManager),
		typeof(UIUpdateManager), typeof(VFXManager), typeof(GenericAdvisorDialog), typeof(GenericInputDialog),
		typeof(HospitalEnvironmentManager), typeof(UIPopup), typeof(UnityMainThreadDispatcher),
		typeof(IAPValidator), typeof(UnityShopHandler), typeof(TutorialMasterScript),
	};

	/// <summary>Sets the data folder and the server setting, registers the scenes and loads the login scene.</summary>
	public static void Start(string dataFolder, string server)
	{
		EngineHost.SetDataPath(dataFolder);
		if (Environment.GetEnvironmentVariable("GAME_SERVER") == null) Environment.SetEnvironmentVariable("GAME_SERVER", server);
		if (Environment.GetEnvironmentVariable("GAME_IAP_VALIDATOR_URL") == null) Environment.SetEnvironmentVariable("GAME_IAP_VALIDATOR_URL", "http://" + server + "/receiptAndroid");
		SceneParts.Register();
		EngineHost.RegisterScene(SceneController.LoginSceneName, LoginScene);
		EngineHost.RegisterScene(SceneController.HospitalSceneName, new[] { "Pooled objects" }, HospitalScene);
		UnityEngine.SceneManagement.SceneManager.LoadScene(SceneController.LoginSceneName);
	}

	public static int Main(string[] args)
	{
		float seconds = 60f;
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "hospital-game");
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
			if (args[i] == "--data") data = args[i + 1];
		}
		int errors = 0;
		Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) errors++; };
		Start(data, "127.0.0.1:8001");
		EngineHost.RunSeconds(seconds);
		EngineHost.Quit();
		Console.WriteLine("Ran " + seconds + " s of game time" + (errors > 0 ? " with " + errors + " exceptions" : "") + ".");
		return errors > 0 ? 1 : 0;
	}
}
