/*
 * Pairs an action type with a string payload, serialized by Newtonsoft.Json under the keys "type"
 * and "data".
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

public class PlayerAnalyticsAction{
	[PublicAPI]
	[JsonProperty("type")]
	public ActionType ActionType;

	[PublicAPI]
	[JsonProperty("data")]
	public string ActionData;

	public PlayerAnalyticsAction (ActionType type, string data)
	{
		ActionType = type;
		ActionData = data;
	}
}
