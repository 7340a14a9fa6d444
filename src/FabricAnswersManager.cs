/*
 * Static wrappers that forward purchase, sign-up, login, tutorial and custom events to the Answers
 * analytics API. Each wrapper first calls ShouldSendEvent, so nothing is reported while
 * HossimSettings flags a debug or testing build. Purchases carry the current player's name and
 * friendly id, and registration carries the device id from ServerSettings.
 */
using System.Collections.Generic;
using Fabric.Answers;
using UnityEngine;

public class FabricAnswersManager
{
	private const string TutorialStartedEventName = "Tutorial_started";
	private const string TutorialFinishedEventName = "Tutorial_finished";
	public const string RVWatchedEventName = "Video watched";

	/// <summary>
	/// Reporting needs both flags off; either flag alone suppresses every event below.
	/// </summary>
	public static bool ShouldSendEvent(){
		return !HossimSettings.IsDebug && !HossimSettings.IsTesting;
	}

	public static void LogPurchaseEvent(float price, string name, string currencyCode, bool success)
	{
		if (!ShouldSendEvent()){
			return;
		}
		// LogPurchase takes a decimal price, so the float is cast here.
		decimal convertPrice = (decimal)price;
		var attributes = new Dictionary<string, object>();
		// CurrentPlayer is read without a null check, so a player profile must be loaded before a
		// purchase is logged.
		attributes["player_name"] = PlayerProfile.CurrentPlayer.Name;
		attributes["player_id"] = PlayerProfile.CurrentPlayer.FriendlyId;
		Answers.LogPurchase(convertPrice, currencyCode, success, name, null, null, attributes);
	}

	public static void LogRegistrationEvent()
	{
		if (!ShouldSendEvent())
		{
			return;
		}
		string id = ServerSettings.GetDeviceId();
		var attributes = new Dictionary<string, object>
        {
            { "id", id }
        };
		// The method argument is null and success is always reported as true.
		Answers.LogSignUp(null, true, attributes);
	}

	public static void LogLoginEvent()
	{
		if (!ShouldSendEvent())
		{
			return;
		}
		Answers.LogLogin(null, true, null);
	}

	public static void LogCustomEvent(string eventName, Dictionary<string, object> attributes = null)
	{
		if (!ShouldSendEvent())
		{
			return;
		}
		Answers.LogCustom(eventName, attributes);
	}

	/// <summary>
	/// The tutorial id is the only attribute sent, under the key "id".
	/// </summary>
	public static void LogTutorialFinishedEvent(int tutorialId)
	{
		if (!ShouldSendEvent()){
			return;
		}
		var attributes = new Dictionary<string, object>
        {
            { "id", tutorialId }
        };
		Answers.LogCustom(TutorialFinishedEventName, attributes);
	}

	public static void LogTutorialStartedEvent(int tutorialId)
	{
		if (!ShouldSendEvent()){
			return;
		}
		var attributes = new Dictionary<string, object>
        {
            { "id", tutorialId }
        };
		Answers.LogCustom(TutorialStartedEventName, attributes);
	}
}
