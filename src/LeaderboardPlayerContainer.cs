using Newtonsoft.Json;
using System;

[Serializable]
public class LeaderboardPlayerContainer : DataContainer
{
	// Network properties
	[JsonProperty("reputation")]
	public long Score;
	
	[JsonProperty("rank")]
	public int Rank;
	
	[JsonProperty("name")]
	public string Name;
	
	[JsonProperty("player_id")]
	public string PlayerId;
	
	[JsonProperty("facebook_id")]
	public string FacebookId;

	[JsonProperty("level")]   //this has to be there in English because the network connection relies on the property name
    public int Level;

	[JsonProperty("beauty")]
	public int Beauty;

	[JsonIgnore]
	public bool IsOwnPlayer;
}
