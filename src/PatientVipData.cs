/*
 * Tracks a VIP patient's visit and turns it into a score that scales progressive rewards.
 * CellWalkedOver accumulates beauty and filth per cell, and the total score averages the health,
 * happiness and beauty fractions. GetReceivedRewards feeds that score to rewards generated lazily
 * from a random dialog's base reward.
 */
using UnityEngine;
public class PatientVipData
{
	public int CellsCrossed;

	public int TotalBeauty;

	public int FilthyCellsCrossed;

	public float BeautyBonus;

	public bool IsTutorialVip;

	private PatientVipReward progressiveRewards;

	private Patient patient;

	public PatientVipReward ProgressiveRewards
	{
		get
		{
			// Generated on first access; IsTutorialVip must be set before then, since it is read
			// only at generation.
			if (progressiveRewards == null)
			{
				GenerateRewards();
			}
			return progressiveRewards;
		}
	}

	public PatientVipData(Patient patient)
	{
		this.patient = patient;
	}

	public void GenerateRewards()
	{
		PatientDialogBlocker randomDialog = PatientDialogBlocker.GetRandomDialog(patient);
		RewardItem baseReward = randomDialog.Rewards;
		progressiveRewards = PatientVipReward.CreateProgressiveRewards(baseReward, IsTutorialVip);
	}

	public RewardItem GetReceivedRewards()
	{
		return ProgressiveRewards.GetTotalRewards(GetTotalScore());
	}

	public float GetHealthScore()
	{
		if (patient == null || patient.MaxHealth == 0f)
		{
			return 0f;
		}
		return patient.Health / patient.MaxHealth;
	}

	public float GetHappinessScore()
	{
		if (patient == null || patient.MaxHappiness == 0f)
		{
			return 0f;
		}
		return patient.Happiness / patient.MaxHappiness;
	}

	public float GetBeautyScore()
	{
		float averageBeauty = 0f;
		if (CellsCrossed != 0)
		{
			// Average beauty per cell; for example, TotalBeauty 200 over 20 cells gives 10.
			averageBeauty = (float)TotalBeauty / CellsCrossed;
		}
		int maximumPlayerReachableLevel = 31;
		// The divisor grows linearly from 8 at the helicopter unlock level to 25 at level 31 (8 +
		// 17) and is clamped to 1..25, so the same average scores lower at higher levels.
		// Continuing the example with a divisor of 8: 10 / 8 = 1.25, minus 4 filthy cells × 0.025
		// = 0.1, gives 1.15, which is clamped to 1.
		float beautyDivisorPerLevel = 17f / ((float)maximumPlayerReachableLevel - HossimSettings.HelicopterUnlockLevel);
		float beautyDivisor = 8f + beautyDivisorPerLevel * (PlayerProfile.CurrentPlayer.Level - HossimSettings.HelicopterUnlockLevel);
		beautyDivisor = Mathf.Clamp(beautyDivisor, 1f, 25f);
		averageBeauty /= beautyDivisor;
		float filthPenaltyPerCell = 0.025f;
		float filthPenalty = FilthyCellsCrossed * filthPenaltyPerCell;
		float beautyScore = averageBeauty - filthPenalty;
		beautyScore += BeautyBonus;
		return Mathf.Clamp(beautyScore, 0f, 1f);
	}

	public float GetTotalScore()
	{
		// Equal-weight mean; for example, 0.9, 0.6 and 0.3 give 0.6.
		return (GetHealthScore() + GetHappinessScore() + GetBeautyScore()) / 3f;
	}

	public void CellWalkedOver(GridCell cell)
	{
		if (cell == null)
		{
			return;
		}
		CellsCrossed++;
		if (cell.IsReallyFilthy)
		{
			FilthyCellsCrossed++;
		}
		// Adds the integer mean of the cell's two modifiers, truncated, so modifiers 3 and 0 add
		// 1.
		TotalBeauty += (cell.HappinessModifier + cell.HealthLossModifier) / 2;
	}

	public void AddBeautyBonus(float bonus)
	{
		BeautyBonus += bonus;
	}

	public void ApplyVipBooster()
	{
		// Raises health and happiness by 10% of their maximums and the beauty score by 0.1 through
		// the patient's VipData.
		float boosterFraction = 0.1f;
		patient.Health += boosterFraction * patient.MaxHealth;
		patient.Happiness += boosterFraction * patient.MaxHappiness;
		patient.VipData.AddBeautyBonus(boosterFraction);
	}
}
