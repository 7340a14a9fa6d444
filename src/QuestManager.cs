/*
 * Keeps the game's quests in static storage as a list of active quests and a map from chain type
 * to completed quests. It forwards gameplay events to every active quest. Completing a quest
 * removes it, starts the next quest of an ordered chain, records it, and then notifies tutorial,
 * analytics and quest triggers. Daily quests are rebuilt whenever DailyQuestTimer reaches the next
 * 08:00 reset, with rewards seeded from the player's id. Init must run first, because it creates
 * both collections that the other methods use without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager
{
	private static List<Quest> activeQuests;
	private static Dictionary<QuestChainType, List<Quest>> completedQuests;

	public static RewardItem DailyChallengeRewards = new RewardItem (0, 0, 5, 0, GiftBoxType.Super,1);
	/// <summary>
	/// Reset to false by every RefreshDailyQuests, so the daily challenge reward can be claimed
	/// once per daily cycle.
	/// </summary>
	public static bool DailyChallengeClaimed = false;

	/// <summary>
	/// Records the player level at the last daily refresh.
	/// </summary>
	public static int DailyRefreshPlayerLevel;

	public static void Init()
	{
		activeQuests = new List<Quest> ();
		completedQuests = new Dictionary<QuestChainType, List<Quest>> ();

		InitDailyQuestTimer ();
	}

	public static void Clear()
	{
		ActiveQuests.Clear ();
		CompletedQuests.Clear ();
		QuestTrigger.CompletedQuestTriggers.Clear ();
	}

	// database does not hold any active quests, because active quests can be calculated from completed quests
	public static List<Quest> ActiveQuests {
		get {
			return activeQuests;
		}
	}

	public static Dictionary<QuestChainType, List<Quest>> CompletedQuests {
		get {
			return completedQuests;
		}
	}

	/// <summary>
	/// Quest should not be taken from database for this! Send an equivalent quest directly from PlayerProfile.ActiveQuests
	/// otherwise the reference will not work.
	/// </summary>
	public static void QuestCompleted(Quest quest)
	{
		if (quest == null) {
			return;
		}

		// The next quest in the chain is added before this one is recorded as completed. The
		// second removal inside MarkQuestCompleted then finds nothing and returns false.
		RemoveActiveQuest (quest);
		ContinueQuestChain(quest);
		MarkQuestCompleted (quest);

		TutorialActionManager.QuestCompleted (quest);

		AnalyticsManager.QuestCompleted (quest, true);

		QuestTrigger.CheckQuestTriggers();

	}

	/// <summary>
	/// Start the next quest in the chain after the completed quest, if exists.
	/// </summary>
	private static void ContinueQuestChain(Quest quest)
	{
		if (quest == null || quest.ChainType == QuestChainType.NONE) {
			return;
		}

		QuestChain chain = QuestChain.GetQuestChain (quest.ChainType);
		if (chain != null) {

			// Unordered chains start no follow-up quest here; for ordered chains the definition at
			// ChainIndex + 1 is used, and a missing one ends the chain.
			if (chain.IsUnordered) {
				return;
			}

			QuestDefinition def = chain.GetQuestDefinition (quest.ChainIndex + 1);
			if (def != null) {
				Quest newQuest = new Quest (def);
				AddActiveQuest (newQuest);
			}
		}
	}

	public static void MarkQuestCompleted(Quest quest)
	{
		// Quests without a chain are never recorded as completed, so IsQuestCompleted stays false
		// for them.
		if (quest == null || quest.ChainType == QuestChainType.NONE) {
			return;
		}

		quest.IsCompleted = true;

		if (completedQuests.ContainsKey (quest.ChainType)) {
			List<Quest> pastQuests = CompletedQuests [quest.ChainType];
			// List membership uses Contains, so completing the same quest twice does not add a
			// duplicate.
			if (!pastQuests.Contains (quest)) {
				pastQuests.Add (quest);
			}
		} else {
			completedQuests [quest.ChainType] = new List<Quest> { quest };
		}

		bool removed = RemoveActiveQuest (quest);
		if (removed) {
			Debug.Log ("removed quest " + quest.ToString () + " from active quests, because it is completed");
		}
	}

	public static void AddActiveQuest(Quest quest, bool initQuest=true)
	{
		// Quests already active are ignored, and passing initQuest as false adds the quest without
		// calling its Init.
		if (quest == null || ActiveQuests.Contains(quest)) {
			return;
		}
		ActiveQuests.Add (quest);
		if(initQuest){
			quest.Init ();
		}
	}

	private static bool RemoveActiveQuest(Quest quest)
	{
		if (ActiveQuests != null && ActiveQuests.Contains (quest)) {
			ActiveQuests.Remove (quest);
			return true;
		} else {
			return false;
		}
	}

	public static bool IsQuestCompleted(Quest quest)
	{
		if (quest == null) {
			return false;
		}
		if (completedQuests.ContainsKey(quest.ChainType)) {
			return CompletedQuests [quest.ChainType].Contains (quest);
		} else {
			return false;
		}
	}

	/// <summary>
	/// Returns the stored list itself, not a copy, or null when the chain has no completed quests.
	/// </summary>
	public static List<Quest> GetCompletedQuests(QuestChainType chainType)
	{
		if (completedQuests == null) {
			return null;
		}

		if (completedQuests.ContainsKey (chainType)) {
			return completedQuests [chainType];
		} else {
			return null;
		}
	}

	public static List<Quest> GetActiveQuests(QuestChainType chainType)
	{
		List<Quest> activeQuestsByType = new List<Quest> ();

		for (int i = 0; i < ActiveQuests.Count; i++) {
			if (ActiveQuests[i] != null && ActiveQuests [i].ChainType == chainType) {
				activeQuestsByType.Add (ActiveQuests [i]);
			}
		}

		return activeQuestsByType;
	}

	/// <summary>
	/// Each event below follows the same pattern: return early if there are no active quests, then
	/// pass the event to every non-null active quest in list order.
	/// </summary>
	public static void PropPlaced(Prop prop)
	{
		if (ActiveQuests == null || ActiveQuests.IsEmpty()) {
			return;
		}

		for (int i = 0; i < ActiveQuests.Count; i++) {
			Quest quest = ActiveQuests [i];
			if (quest == null) {
				continue;
			}
			quest.PropPlaced (prop);
		}
	}

	public static void PatientCured(Patient patient)
	{
		if (ActiveQuests == null || ActiveQuests.IsEmpty()) {
			return;
		}

		for (int i = 0; i < ActiveQuests.Count; i++) {
			Quest quest = ActiveQuests [i];
			if (quest == null) {
				continue;
			}
			quest.PatientCured (patient);
		}
	}

	public static void PatientGivenCures()
	{
		if (ActiveQuests == null || ActiveQuests.IsEmpty()) {
			return;
		}

		for (int i = 0; i < ActiveQuests.Count; i++) {
			Quest quest = ActiveQuests [i];
			if (quest == null) {
				continue;
			}
			quest.PatientGivenCures ();
		}
	}

	public static void PatientDiagnosed()
	{
		if (ActiveQuests == null || ActiveQuests.IsEmpty()) {
			return;
		}

		for (int i = 0; i < ActiveQuests.Count; i++) {
			Quest quest = ActiveQuests [i];
			if (quest == null) {
				continue;
			}
			quest.PatientDiagnosed ();
		}
	}

	public static void ItemEquipped(EquipmentSlotType slotType)
	{
		if (ActiveQuests == null || ActiveQuests.IsEmpty()) {
			return;
		}

		for (int i = 0; i < ActiveQuests.Count; i++) {
			Quest quest = ActiveQuests [i];
			if (quest == null) {
				continue;
			}
			quest.ItemEquipped (slotType);
		}
	}

	public static void InitStartingQuest()
	{
		// tutorial and main starting quest
		QuestDefinition inboxDef = QuestChain.GetQuestChain (QuestChainType.TutorialStart).GetQuestDefinition (0);
		// Each quest starts from definition 0 of its chain; later quests are added by
		// ContinueQuestChain as each one completes.
		Quest inboxQuest = new Quest (inboxDef);
		AddActiveQuest (inboxQuest);

		QuestDefinition mainDef = QuestChain.GetQuestChain (QuestChainType.GeneralMain).GetQuestDefinition (0);
		inboxQuest = new Quest (mainDef);
		AddActiveQuest (inboxQuest);

		InitStartingAchievementQuests ();

		// Runs last, after the starting and achievement quests are active, and also starts the
		// daily reset timer.
		RefreshDailyQuests ();
	}

	public static void InitStartingAchievementQuests()
	{
		HashSet<QuestChainType> achievementQuestChains = QuestChainCategory.GetQuestChains(QuestChainCategoryType.Achievements);
		foreach (QuestChainType questChain in achievementQuestChains) {
			QuestChain chain = QuestChain.GetQuestChain (questChain);
			// Achievement chains that are missing or have no definitions are skipped.
			if (chain == null || chain.QuestsDefs.IsEmpty()) {
				continue;
			}
			
			QuestDefinition qDef = chain.QuestsDefs [0];
			Quest firstQuest = new Quest (qDef);
			AddActiveQuest (firstQuest);
		}
	}

	public static void UpdateStep()
	{
		// Checked on each update step; daily quests regenerate only when the game loop allows
		// updates and the reset timer has finished.
		if (!GameLoopController.ShouldRunUpdate()) {
			return;
		}

		if (ShouldGenerateNewDailyQuest ()) {
			RefreshDailyQuests ();
		}
	}

	public static bool ShouldGenerateNewDailyQuest ()
	{
		if (DailyQuestTimer == null || !DailyQuestTimer.HasFinished) {
			return false;
		}

		return true;
	}

	public static TimeObject DailyQuestTimer;

	private static void InitDailyQuestTimer()
	{
		// Example: at 07:30 the timer ends at today's 08:00, while at 09:00 it ends at 08:00
		// tomorrow.
		DateTime today = TimeManager.Today;
		int hour = 8;

		DateTime nextDay = today.AddHours ((double)hour);
		DateTime resetTime = nextDay;
		if (TimeManager.Now < nextDay) {
			// if today's reset time does not exist yet, use to-day's, because this is the most recent
		} else {
			// today's reset time has passed already; use tomorrow's reset time
			resetTime = resetTime.AddHours (24.0);
		}
		DailyQuestTimer = new TimeObject (TimeManager.Now, resetTime);
	}

	/// <summary>
	/// Rebuild all active daily quests.
	/// Also puts every rebuilt quest into new state.
	/// </summary>
	public static void RefreshDailyQuests()
	{
		// Order matters: old daily quests go first, new ones are created, rewards are generated
		// for the quests now active, and the timer restarts for the next reset.
		ClearActiveDailyQuests ();
		CreateNewDailyQuests ();
		InitDailyQuestRewards (PlayerProfile.CurrentPlayer.Level);
		InitDailyQuestTimer ();

		// The UI is notified only outside tests and when the game scene is current.
		if (!HossimSettings.IsTesting && SceneController.IsCurrentSceneGame()) {
			UIController.Instance.QuestUIController.NewDailyQuest ();
		}

		DailyRefreshPlayerLevel = PlayerProfile.CurrentPlayer.Level;

		DailyChallengeClaimed = false;
	}

	/// <summary>
	/// Initialize reward for all daily quests, based on level number, and deterministic behaviour per quest type.
	/// </summary>
	public static void InitDailyQuestRewards(int level)
	{
		// The seed is the numeric character code of the last character of the player's id. For
		// example an id ending in '7' gives 55, so the quests at list positions 0 and 1 get seeds
		// 55 and 56. Because positions count every active quest, daily and otherwise, list order
		// affects the rewards.
		int playerSeed = PlayerProfile.CurrentPlayer.Id[PlayerProfile.CurrentPlayer.Id.Length-1];

		HashSet<QuestChainType> dailyQuestChains = QuestChainCategory.GetQuestChains (QuestChainCategoryType.Daily);
		for (int i = 0; i < ActiveQuests.Count; i++) {
			int seed = playerSeed + i;
			if (dailyQuestChains.Contains(ActiveQuests [i].ChainType)) {
				ActiveQuests [i].GenerateRandomRewards (level, seed);
			}
		}
		foreach (QuestChainType chainType in dailyQuestChains) {
			if (CompletedQuests.ContainsKey (chainType)) {
				List<Quest> chainCompletedQuests = CompletedQuests [chainType];
				for (int i = 0; i < chainCompletedQuests.Count; i++) {
					// Completed daily quests are seeded by their position in their own chain's
					// completed list, starting again from the player seed.
					int seed = playerSeed + i;
					chainCompletedQuests [i].GenerateRandomRewards (level, seed);
				}
			}
		}
	}

	#region new daily quests

	private static void ClearActiveDailyQuests()
	{
		HashSet<QuestChainType> dailyQuestChains = QuestChainCategory.GetQuestChains (QuestChainCategoryType.Daily);
		// Iterates backwards so that RemoveAt does not shift quests that have not been checked
		// yet.
		for (int i = ActiveQuests.Count-1; i >= 0; i--) {
			Quest quest = ActiveQuests [i];
			if (quest != null && dailyQuestChains.Contains (quest.ChainType)) {
				ActiveQuests.RemoveAt (i);
			}
		}
		foreach (QuestChainType chainType in dailyQuestChains) {
			// Completed daily lists are emptied but their keys stay in the map.
			if (completedQuests.ContainsKey (chainType)) {
				completedQuests [chainType].Clear();
			}
		}
	}

	private static void CreateNewDailyQuests()
	{
		HashSet<QuestChainType> dailyQuestChains = QuestChainCategory.GetQuestChains (QuestChainCategoryType.Daily);
		foreach (QuestChainType chainType in dailyQuestChains) {
			QuestChain chain = QuestChain.GetQuestChain (chainType);

			// Every definition of each daily chain becomes active at once, instead of one at a
			// time as ContinueQuestChain does.
			for (int i = 0; i < chain.QuestsDefs.Count; i++) {
				QuestDefinition qDef = chain.QuestsDefs [i];
				Quest newDailyQuest = new Quest (qDef);
				newDailyQuest.InitForDaily ();
				AddActiveQuest (newDailyQuest);
			}
		}
	}



	public static bool AreAllDailyQuestsCompleted()
	{
		HashSet<QuestChainType> dailyQuestChains = QuestChainCategory.GetQuestChains (QuestChainCategoryType.Daily);
		foreach (QuestChainType chainType in dailyQuestChains) {
			QuestChain chain = QuestChain.GetQuestChain (chainType);
			if (CompletedQuests.ContainsKey (chainType)) {
				List<Quest> completedChainQuests = CompletedQuests [chainType];
				// A chain counts as done when its completed list is at least as long as its
				// definitions. A chain with no entry fails the check, and an empty set of daily
				// chains returns true.
				if (completedChainQuests.Count < chain.QuestsDefs.Count) {
					return false;
				}
			} else {
				return false;
			}
		}
		return true;
	}

	#endregion new daily quests

}
