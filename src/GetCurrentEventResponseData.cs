/*
 * Maps the server reply that describes the current event: the active event, the player's
 * registration state and entry fee, the overall and per-goal scores, the ranking rewards keyed by
 * an integer, and the goal tiers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

using UnityEngine;

public class GetCurrentEventResponseData
{
    [JsonProperty("active_event")]
    public CityEventContainer ActiveEvent;
    [JsonProperty("is_participating_in_event")]
    public bool IsParticipatingInEvent;
    [JsonProperty("can_register_for_event")]
    public bool CanRegisterForEvent;
    [JsonProperty("entry_fee")]
    public int EntryFee;
    [JsonProperty("active_event_score")]
    public int ActiveEventScore;
    [JsonProperty("goal_scores")]
    public int[] GoalScores;
    [JsonProperty("rewards")]
    public Dictionary<int, SupportGiftContainer> RankingRewards;
    [JsonProperty("goal_tiers")]
    public List<CityEventGoalTierContainer> GoalTiers;

    public GetCurrentEventResponseData() { }
}
