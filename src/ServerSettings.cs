using System;
using System.Security.Cryptography;
using UnityEngine;

#if UNITY_IOS
using Fabric.Crashlytics;
#endif

public class ServerSettings{

	private const string iOSServerIp = "ios-server.example";
	private const string AndroidServerIp = "203.0.113.10";
	private const string httpGatekeeperIp = "203.0.113.20";
	private const string dropletProxyHttpGatekeeperIp = "203.0.113.30";
	private const string dropletProxyHttpGatekeeperPort = "8080";

	private const int productionSocketPort = 8001;

	private const string testingIp = "203.0.113.40";
	private const int testingSocketPort = 8001;

	private const int httpPort = 8002;

	public static bool UsingProductionServer = true;

	private static string DefaultDeviceId;

	private static string SettingAddress => Environment.GetEnvironmentVariable("GAME_SERVER");

	static ServerSettings(){
		DefaultDeviceId = SystemInfo.deviceUniqueIdentifier;
	}

	private static string ProductionServerIp{
		get{
#if UNITY_IOS
			return iOSServerIp;
#else
			return AndroidServerIp;
#endif
		}
	}

	public static string GetDeviceId(){
		return DefaultDeviceId;
	}

	public static bool UsingDefaultDeviceId{
		get{
			return GetDeviceId().CompareTo(DefaultDeviceId) == 0;
		}
	}

	public static string GetWsUrl(){
		if (SettingAddress != null) return "ws://" + SettingAddress + "/sockets";
		if (UsingProductionServer){
			return "ws://" + ProductionServerIp + ":" + productionSocketPort + "/sockets";
		}
		return "ws://" + testingIp + ":" + testingSocketPort + "/sockets";
	}

	public static string GetHttpUrl(){
		if (SettingAddress != null) return "http://" + SettingAddress + "/hossim";
		if (UsingProductionServer){
			return "http://" + ProductionServerIp + ":" + httpPort + "/hossim";
		}
		return "http://" + testingIp + ":" + httpPort + "/hossim";
	}
	public static string GetDirectHttpGatekeeperUrl(){
		if (SettingAddress != null) return "http://" + SettingAddress + "/hossim";
		return "http://" + httpGatekeeperIp + ":" + httpPort + "/hossim";
	}
	public static string GetProxyHttpGatekeeperUrl(){
		if (SettingAddress != null) return "http://" + SettingAddress + "/hossim";
		return "http://" + dropletProxyHttpGatekeeperIp + ":" + dropletProxyHttpGatekeeperPort + "/hossim";
	}


}
