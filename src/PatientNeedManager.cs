/*
 * Abstract base for the per-need managers. A subclass names its need type and lists its need
 * levels, and the base matches those levels against the quality the player's reputation tier
 * expects. It builds a patient's need meter from the chosen level, and later turns the quality a
 * patient received into a happiness change and a sated or unsated need. Static helpers map each
 * need type to its singleton manager and to its icon sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class PatientNeedManager
{

	public abstract PatientNeedType ManagedNeed{ get; }

	public PatientNeedLevel GetCurrentNeedLevel()
	{
		// Reputation leads to a tier, the tier gives an expected quality number, and the first
		// level whose GetQuality equals that number is returned. The result is null when the
		// subclass has no levels, when no tier matches, or when no level has that quality; only
		// the last case is logged.
		List<PatientNeedLevel> levels = GetDefinedNeedLevels ();
		if (levels == null || levels.Count == 0) {
			return null;
		}
		int reputation = PlayerProfile.CurrentPlayer.Reputation;
		PlayerReputationLevel reputationLevel = PlayerReputationManager.GetPlayerReputationLevel (reputation);
		if (reputationLevel == null) {
			return null;
		}
		int expectedQuality = reputationLevel.GetExpectedNeedQuality (ManagedNeed);
		for (int i = 0; i < levels.Count; i++) {
			if (expectedQuality == levels [i].GetQuality ()) {
				return levels [i];
			}
		}
		Debug.LogError ("Erorr: Couldn't return need level for need " + ManagedNeed + ". No need level defined for quality " + expectedQuality);
		return null;
	}

	public PatientNeedLevel GetNeedLevelFromIntCode(int intCode)
	{
		List<PatientNeedLevel> levels = GetDefinedNeedLevels ();
		if (levels == null || levels.Count == 0) {
			return null;
		}
		// Same matching as GetCurrentNeedLevel but without logging. If two levels share a quality,
		// the first one wins.
		for (int i = 0; i < levels.Count; i++) {
			int q = levels [i].GetQuality ();
			if (q == intCode) {
				return levels [i];
			}
		}
		return null;
	}

	public virtual PatientNeedController.PatientNeedHolder CreateNeedHolderForPatient(PatientNeedLevel level, Patient patient)
	{
		if (level == null || patient == null) {
			return null;
		}

		float initVal = GetInitialNeedValue (patient);
		// The meter uses the level's quality, the min and max bounds (0 and 100 unless overridden)
		// and a starting value from GetInitialNeedValue. It then starts sated or unsated.
		PatientNeedController.PatientNeedHolder holder = new PatientNeedController.PatientNeedHolder (level.GetQuality (), GetMinNeedValue (), GetMaxNeedValue(), initVal);
		if (ShouldSateNeedOnInit (level)) {
			holder.SateNeed (true);
		} else {
			holder.UnsateNeed ();
		}

		return holder;
	}

	public abstract List<PatientNeedLevel> GetDefinedNeedLevels();

	public virtual bool ShouldSateNeedOnInit(PatientNeedLevel level)
	{
		// The need starts sated when the global setting forces it, or when its quality is not
		// expected, which in the base class means 0 or below.
		bool shouldSate = HossimSettings.AllNeedsStartSated || !IsNeedExpected (level.GetQuality ());
		return shouldSate;
	}

	public virtual bool IsNeedExpected (int needQuality)
	{
		return needQuality > 0;
	}

	/// <summary>
	/// The starting value is a small room count. A special illness gives 1 or 2. An illness with 4
	/// rooms to visit gives 1..3, because the upper bound of the integer Range is exclusive. Fewer
	/// than 2 rooms gives 0 and a warning. The patient, and its Illness for non-special cases, must
	/// not be null.
	/// </summary>
	public virtual float GetInitialNeedValue(Patient patient)
	{
		int roomsToVisit = 0;
		if (patient.IsIllnessSpecial) {
			roomsToVisit = UnityEngine.Random.Range (1, 3);
		} else if (patient.Illness.RoomsToVisit.Count < 2) {
			Debug.LogWarning (patient.Illness.IllnessType + " has less than 2 rooms to visit. Need meter may cause patient to seek a need item immediately after being admitted.");
			roomsToVisit = 0;
		} else {
			roomsToVisit = Random.Range (1, patient.Illness.RoomsToVisit.Count);
		}

		return roomsToVisit;
	}

	public virtual int GetMaxNeedValue()
	{
		return 100;
	}

	public virtual int GetMinNeedValue()
	{
		return 0;
	}

	public virtual void PatientMetNeed(Patient patient, int expected, int received)
	{
		// In the base class, meeting and exceeding the expected quality give the same bonus and
		// sate the need. Falling short applies the penalty and leaves the need unsated.
		if (received == expected) {
			PatientMetExpectedNeed (patient);
		} else if (received > expected) {
			PatientNeedExceeded (patient);
		} else if (received < expected) {
			PatientNeedFailed (patient);
		}
	}

	public virtual void PatientMetExpectedNeed(Patient patient)
	{
		// Meet the expected needs - happy bonus
		patient.Happiness += HossimSettings.MetNeedHappinessBonus;
		patient.SateNeed (ManagedNeed, true);
	}

	public virtual void PatientNeedExceeded(Patient patient)
	{
		// Meet the expected needs - happy bonus
		patient.Happiness += HossimSettings.MetNeedHappinessBonus;
		patient.SateNeed (ManagedNeed, true);
	}

	public virtual void PatientNeedFailed(Patient patient)
	{
		patient.Happiness += HossimSettings.FailedNeedHappinessPenalty;
		patient.SateNeed (ManagedNeed, false);
	}

	public static PatientNeedManager GetNeedManagerForNeed(PatientNeedType needType)
	{
		// Each need type maps to one shared instance. Unknown types are logged and return null, so
		// callers must handle null.
		switch (needType) {
		case PatientNeedType.Toilet:
			return ToiletNeedManager.Instance;
		case PatientNeedType.Queue:
			return QueueNeedManager.Instance;
		case PatientNeedType.Drinks:
			return DrinksNeedManager.Instance;
		case PatientNeedType.Cafe:
			return CafeNeedManager.Instance;
		case PatientNeedType.Aesthetics:
			return AestheticsNeedManager.Instance;
		}
		Debug.LogError ("Cannot return need manager for need type " + needType + " : need manager not defined!");
		return null;
	}

	public static Sprite GetNeedIcon(PatientNeedType needType)
	{
		switch (needType) {
		case PatientNeedType.Toilet:
			return ResourcesManager.Instance.ToiletNeedSprite;
		case PatientNeedType.Queue:
			return ResourcesManager.Instance.SeatingNeedSprite;
		case PatientNeedType.Drinks:
			return ResourcesManager.Instance.DrinksNeedSprite;
		case PatientNeedType.Cafe:
			return ResourcesManager.Instance.CafeNeedSprite;
		case PatientNeedType.Aesthetics:
			return ResourcesManager.Instance.AestheticsNeedSprite;
		}
		Debug.LogError ("Cannot return sprite manager for need type " + needType + " : need sprite not defined!");
		return null;
	}

	/// <summary>
	/// Subclasses define the numeric quality that managers match against. The name key is localized
	/// again on every GetName call.
	/// </summary>
	public abstract class PatientNeedLevel
	{
		protected string NameKey;
		public abstract int GetQuality ();

		public PatientNeedLevel (string nameKey)
		{
			NameKey = nameKey;
		}

		public string GetName ()
		{
			return LocalizationManager.GetText (NameKey);
		}
	}
}
