using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, in a fresh data folder, and steps it.</summary>
public static class TestGame
{
	public static string NewDataFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	public static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Starts against the given server (host:port); steps until the hospital has loaded.</summary>
	public static void Start(string dataFolder, string server, bool realTime)
	{
		EngineHost.Reset();
		EngineHost.RealTime = realTime;
		Environment.SetEnvironmentVariable("GAME_SERVER", server);
		Environment.SetEnvironmentVariable("GAME_IAP_VALIDATOR_URL", "http://" + server + "/receiptAndroid");
		Host.Start(dataFolder, server);
		EngineHost.Step();
		Assert.True(EngineHost.RunUntil(() => GameStateManager.HospitalLoadedSuccessfully, 120f), "the hospital did not load");
	}

	/// <summary>Starts with no server listening: the game falls back to local play.</summary>
	public static void StartLocal(string dataFolder = null)
	{
		Start(dataFolder ?? NewDataFolder(), "127.0.0.1:" + FreePort(), false);
	}

	/// <summary>The player leaves the app: it saves and closes as on a device.</summary>
	public static void Quit()
	{
		GameLoopController.Instance.CloseApplication();
		EngineHost.Reset();
	}
}
