/*
 * Holds one reward tier: a span of ranks and its gift container.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using TMPro;

public class CityEventRankingRewardData {
    public int StartRank;
    public int EndRank;
    public SupportGiftContainer Rewards;
}
