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
		float num = 0f;
		if (CellsCrossed != 0)
		{
			num = (float)TotalBeauty / (float)CellsCrossed;
		}
		int maximumPlayerReachableLevel = 31;
		float num2 = 17f / ((float)maximumPlayerReachableLevel - (float)HossimSettings.HelicopterUnlockLevel);
		float a = 8f + num2 * (PlayerProfile.CurrentPlayer.Level - HossimSettings.HelicopterUnlockLevel);
		a = Mathf.Clamp(a, 1f, 25f);
		num /= a;
		float num3 = 0.025f;
		float num4 = (float)FilthyCellsCrossed * num3;
		float num5 = num - num4;
		num5 += BeautyBonus;
		return Mathf.Clamp(num5, 0f, 1f);
	}

	public float GetTotalScore()
	{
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
		TotalBeauty += (cell.HappinessModifier + cell.HealthLossModifier) / 2;
	}

	public void AddBeautyBonus(float bonus)
	{
		BeautyBonus += bonus;
	}

	public void ApplyVipBooster()
	{
		float num = 0.1f;
		patient.Health += num * patient.MaxHealth;
		patient.Happiness += num * patient.MaxHappiness;
		patient.VipData.AddBeautyBonus(num);
	}
}
