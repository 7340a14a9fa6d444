/*
 * Describes one reputation tier: the reputation it needs, the quality expected for each patient
 * need, and beauty settings. The name is stored as a localization key and translated on every
 * read. GetExpectedNeedQuality turns the per-need expected quality into a plain int, which the
 * need managers compare with their levels' GetQuality values to pick the level patients expect at
 * this tier.
 */
using System.Collections;
using UnityEngine;

public class PlayerReputationLevel
{
	private string name;

	public int RequiredReputation;

	// Default quality expected at this rep level
	public QueueNeedQuality ExpectedQueue;
	public DrinksNeedQuality ExpectedDrinks;
	public ToiletNeedQuality ExpectedToilet;
	public CafeNeedQuality ExpectedCafe;
	public AestheticsNeedQuality ExpectedAesthetics;

	public int StartingBeauty;

	/// <summary>
	/// This and RequiredBeautyPerRepIncrement are -1 when the constructor is not given them, while
	/// StartingBeauty defaults to 0.
	/// </summary>
	public int BeautyRepIncrement;

	public int RequiredBeautyPerRepIncrement;

	public PlayerReputationLevel (string name, int requiredReputation, 
		QueueNeedQuality expectedQueue = QueueNeedQuality.None, DrinksNeedQuality expectedDrinks = DrinksNeedQuality.None, 
		ToiletNeedQuality expectedToilet = ToiletNeedQuality.None, CafeNeedQuality expectedCafe = CafeNeedQuality.None, 
		AestheticsNeedQuality expectedAesthetics = AestheticsNeedQuality.None, int startingBeauty = 0,
		int beautyRepIncrement = -1, int reqBeautyPerIncrement = -1)
	{
		// Goes through the property setter, so the raw key is kept and only the getter localizes
		// it.
		Name = name;
		RequiredReputation = requiredReputation;
		StartingBeauty = startingBeauty;
		BeautyRepIncrement = beautyRepIncrement;
		RequiredBeautyPerRepIncrement = reqBeautyPerIncrement;
		ExpectedQueue = expectedQueue;
		ExpectedDrinks = expectedDrinks;
		ExpectedToilet = expectedToilet;
		ExpectedCafe = expectedCafe;
		ExpectedAesthetics = expectedAesthetics;
	}

	public string Name
	{
		get {
			return LocalizationManager.GetText (name);
		}
		set {
			name = value;
		}
	}

	public int GetExpectedNeedQuality (PatientNeedType needType)
	{
		switch (needType) {
		case PatientNeedType.Toilet:
			return (int)ExpectedToilet;
		case PatientNeedType.Queue:
			return (int)ExpectedQueue;
		case PatientNeedType.Drinks:
			return (int)ExpectedDrinks;
		case PatientNeedType.Cafe:
			return (int)ExpectedCafe;
		case PatientNeedType.Aesthetics:
			return (int)ExpectedAesthetics;
		}
		// Unknown need types are logged and give 0, which the base need manager treats as a need
		// that is not expected.
		Debug.LogError ("Cannot return need quality for need type " + needType + " : not defined!");
		return 0;
	}
}
