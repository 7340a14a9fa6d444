/*
 * Holds static tables that turn player reputation into an expected beauty score and list the
 * beauty quality levels. The static constructor fills both lists before any other member can be
 * used, then gives each quality level its list position as LevelIndex and records the entry
 * flagged as baseline. GetExpectedBaselineBeauty finds the reputation bracket a value falls in and
 * moves toward the next bracket's beauty in coarse integer steps. GetBeautyQualityLevel reads the
 * same level list by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpectedBeautyWeek
{
	public long ReputationNeeded;
	public int ExpectedBeauty;

	public ExpectedBeautyWeek(long reputationNeeded, int expectedBeauty)
	{
		ReputationNeeded = reputationNeeded;
		ExpectedBeauty = expectedBeauty;
	}
}

public class AestheticsDefinition
{
	private static List<ExpectedBeautyWeek> expectedBeautyWeeks;

	/// <summary>
	/// Each reputation bracket is split into this many equal steps. Every bracket must be at least
	/// this wide in reputation, or the integer step size becomes 0 and the division in
	/// GetExpectedBaselineBeauty fails.
	/// </summary>
	public static int stepsPerWeek = 6;
	public static List<BeautyQualityLevel> BeautyQualityLevels;
	public static BeautyQualityLevel BaselineBeautyRatio;

	static AestheticsDefinition()
	{
		InitExpectedBeautyWeeks();
		InitBeautyQualityLevels();

		// Null entries are skipped. If more than one level were flagged baseline, the last one
		// would win.
		for (int i = 0; i < BeautyQualityLevels.Count; i++) {
			if (BeautyQualityLevels[i] != null) {
				BeautyQualityLevels[i].LevelIndex = i;
				if (BeautyQualityLevels[i].IsBaseline) {
					BaselineBeautyRatio = BeautyQualityLevels[i];
				}
			}
		}
	}

	private static void InitExpectedBeautyWeeks()
	{
		// Entries must stay in ascending ReputationNeeded order, because the lookup scans for the
		// first pair of neighbours that encloses the reputation.
		expectedBeautyWeeks = new List<ExpectedBeautyWeek> {
			new ExpectedBeautyWeek (300, 105),
			new ExpectedBeautyWeek (900, 230),
			new ExpectedBeautyWeek (1700, 330),
			new ExpectedBeautyWeek (3000, 600),
			new ExpectedBeautyWeek (5000, 670),
			new ExpectedBeautyWeek (6500, 830),
			new ExpectedBeautyWeek (9000, 900),
			new ExpectedBeautyWeek (11000, 1300),
			new ExpectedBeautyWeek (14000, 1450),
			new ExpectedBeautyWeek (20000, 2300),
			new ExpectedBeautyWeek (31000, 2900),
			new ExpectedBeautyWeek (40000, 3600)
		};
	}

	private static void InitBeautyQualityLevels()
	{
		BeautyQualityLevels = new List<BeautyQualityLevel> {
			new BeautyQualityLevel (0.0f, -0.05f, 0.0f, 0.0f, false, "bad_medal", false),
			new BeautyQualityLevel (0.80f, -0.025f, 0.0f, 0.0f, false, "bad_circle", false),
			new BeautyQualityLevel (1.0f, 0.0f, 0.0f, 0.0f, true, "bronze_circle", false),
			new BeautyQualityLevel (1.25f, 0.025f, 0.0f, 0.025f, false, "bronze_medal", false),
			new BeautyQualityLevel (1.5f, 0.025f, 0.0f, 0.05f, false, "bronze_star", false),
			new BeautyQualityLevel (1.75f, 0.025f, 0.025f, 0.05f, false, "silver_circle", true),
			new BeautyQualityLevel (2.0f, 0.05f, 0.025f, 0.075f, false, "silver_medal", true),
			new BeautyQualityLevel (2.25f, 0.05f, 0.025f, 0.1f, false, "silver_star", true),
			new BeautyQualityLevel (2.5f, 0.05f, 0.05f, 0.1f, false, "gold_circle", true),
			new BeautyQualityLevel (2.75f, 0.075f, 0.05f, 0.15f, false, "gold_medal", true),
			new BeautyQualityLevel (3.0f, 0.075f, 0.075f, 0.2f, false, "gold_star", true),
		};
	}

	public static int GetExpectedBaselineBeauty(long reputation)
	{
		// Reputation below the first threshold gets the first entry's beauty flat, with no
		// interpolation.
		if (reputation < expectedBeautyWeeks[0].ReputationNeeded) {
			return expectedBeautyWeeks[0].ExpectedBeauty;
		}

		int index = 0;
		for (; index < expectedBeautyWeeks.Count; index++) {
			// Reaching the last entry means reputation is at or above its threshold, so its beauty
			// is returned flat because there is no next entry to step toward.
			if (index == expectedBeautyWeeks.Count - 1) {
				return expectedBeautyWeeks[index].ExpectedBeauty;
			}
			if (reputation >= expectedBeautyWeeks[index].ReputationNeeded &&
				reputation < expectedBeautyWeeks[index + 1].ReputationNeeded) {
				break;
			}
		}

		// Example for reputation 1300 in the 900..1700 bracket: repDifference 400, step 800/6 =
		// 133, stepsBeyond 400/133 = 3, beautyDiff (330-230)/6 = 16, result 230 + 48 = 278.
		// Because of truncation, 1699 gives 326, not 330.
		long repDifference = reputation - expectedBeautyWeeks [index].ReputationNeeded;

		long repStepDifference = (expectedBeautyWeeks [index + 1].ReputationNeeded - expectedBeautyWeeks [index].ReputationNeeded) / stepsPerWeek;

		int stepsBeyond = (int)(repDifference / repStepDifference);
		int beautyDiff = (expectedBeautyWeeks [index + 1].ExpectedBeauty - expectedBeautyWeeks [index].ExpectedBeauty) / stepsPerWeek;
		return expectedBeautyWeeks [index].ExpectedBeauty + (stepsBeyond*beautyDiff);
	}

	public static BeautyQualityLevel GetBeautyQualityLevel(int index)
	{
		// Out-of-range indices return null instead of throwing.
		if (index < 0 || index >= BeautyQualityLevels.Count) {
			return null;
		}
		return BeautyQualityLevels[index];
	}
}
