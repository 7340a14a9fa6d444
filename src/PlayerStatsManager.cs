/*
 * Keeps static statistics on patients: a PlayerStats object and per-illness counts of admissions,
 * cures and deaths. Init must run before PatientCured, which uses the player stats directly.
 * GetOverallCureRate combines the counts of discovered illnesses with the patients still in the
 * hospital. That rate then scales the intervals at which patients lose happiness and health.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerStatsManager
{
	private static PlayerStats currentPlayerStats;
	private static Dictionary<IllnessType, IllnessStats> illnessStats; 

	public static bool Initialized { get; private set; }

	public static void Init()
	{
		currentPlayerStats = new PlayerStats();
		// Creates one entry per IllnessType value, keyed through IllnessTypeComparer so enum keys
		// hash by their integer value.
		illnessStats = new Dictionary<IllnessType, IllnessStats>(new IllnessTypeComparer());
		foreach(IllnessType type in EnumUtil.GetValues<IllnessType>())
		{
			IllnessStats stats = new IllnessStats(type);
			illnessStats[type] = stats;
		}

		Initialized = true;
	}

	public static void Clear()
	{
		// Resets all counts, then leaves Initialized false even though the stats can still be
		// used.
		Init();
		Initialized = false;
	}

	public static PlayerStats GetCurrentPlayerStats()
	{
		if(currentPlayerStats == null)
		{
			currentPlayerStats = new PlayerStats();
		}

		return currentPlayerStats;
	}

	public static void PatientCured(Patient patient, bool success)
	{
		if(patient == null) return;

		if(success)
		{
			// Player stats are updated before the illness check, so a cured patient with no
			// illness still counts there. Failures are counted nowhere.
			currentPlayerStats.PatientCured(patient);
		}

		if(patient.Illness == null) return;

		IllnessStats stats = GetIllnessStats(patient.Illness.IllnessType);
		if(stats != null && success)
		{
			stats.PatientsCured++;
		}
	}

	public static void PatientDied(Patient patient)
	{
		if(patient == null || patient.Illness == null) return;

		IllnessStats stats = GetIllnessStats(patient.Illness.IllnessType);
		if(stats != null)
		{
			stats.PatientsDied++;		
		}
	}

	public static void PatientAdmitted(Patient patient)
	{
		if(patient == null || patient.Illness == null) return;

		IllnessStats stats = GetIllnessStats(patient.Illness.IllnessType);
		if(stats != null)
		{
			stats.PatientsAdmitted++;		
		}
	}

	public static IllnessStats GetIllnessStats(IllnessType illnessType)
	{
		if(illnessStats != null && illnessStats.ContainsKey(illnessType))
		{
			return illnessStats[illnessType];
		}

		Debug.LogError("No illness stats kept for " + illnessType);
		return null;
	}

	public static Dictionary<IllnessType, IllnessStats> GetAllStats()
	{
		return illnessStats;
	}

	public static float GetOverallCureRate()
	{
		int patientsCured = 0;
		int patientsAdmitted = 0;

		if(illnessStats != null)
		{
			foreach(IllnessType type in illnessStats.Keys)
			{
				IllnessStats stats = GetIllnessStats(type);
				if(stats != null && IllnessManager.IsIllnessDiscovered(type))
				{
					patientsCured += stats.PatientsCured;
					patientsAdmitted += stats.GetTotalAdmittedNotPresent();
				}
			}
		}

		// Admissions still present and uncured are left out of the denominator. Example: cured 6
		// and admitted 10, with 2 still present, gives 6/8 = 0.75.
		if(patientsAdmitted > 0)
		{
			float amount = patientsCured/(float)patientsAdmitted;
			return Mathf.Clamp(amount, 0, 1);
		}

		// With no finished admissions the rate counts as perfect.
		return 1;
	}

	public static float CalculatePatientHappinessLossInterval(PatientSubClass subclass)
	{
		float baseTime = HossimSettings.HappinessLossBaseInterval; 

		if (subclass == PatientSubClass.OldMale)
		{
			baseTime *= 1.3f;
		}
		if (subclass == PatientSubClass.OldFemale)
		{
			baseTime *= 1.5f;
		}

		// Higher cure rates shorten the interval. Example: a base of 10 for an OldFemale becomes
		// 15, and a rate of 0.7 then returns 15/8 = 1.875.
		float cureRate = GetOverallCureRate();
		if(cureRate < 0.5)
		{
			return baseTime;
		}
		if(cureRate < 0.65)
		{
			return baseTime / 3;
		}
		if(cureRate < 0.75)
		{
			return baseTime / 8;
		}
		if(cureRate < 0.85)
		{
			return baseTime / 12;
		}

		return baseTime / 16;
	}

	public static float CalculatePatientHealthLossInterval(float interval)
	{
		// Lower cure rates lengthen the interval. At a rate of 0.5 an interval of 10 becomes 14,
		// and from 0.75 up it is unchanged.
		float cureRate = GetOverallCureRate();
		if(cureRate < 0.4)
		{
			return interval * 1.8f;
		}
		if(cureRate < 0.55)
		{
			return interval * 1.4f;
		}
		if(cureRate < 0.65)
		{
			return interval * 1.2f;
		}
		if(cureRate < 0.75)
		{
			return interval * 1.05f;
		}
		return interval;
	}
}

public class IllnessStats
{
	public IllnessType IllnessType;

	private int patientsAdmitted;
	private int patientsCured;
	private int patientsDied;

	public IllnessStats(IllnessType illnessType)
	{
		IllnessType = illnessType;
	}

	public int PatientsAdmitted
	{
		get
		{
			return patientsAdmitted;
		}
		set
		{
			patientsAdmitted = value;
		}
	}

	public int PatientsCured
	{
		get
		{
			return patientsCured;
		}
		set
		{
			// Clamped to the admitted count, so a cure recorded before its admission is lost.
			// Example: with admitted 2 and cured 2, a further ++ leaves cured at 2.
			patientsCured = Mathf.Clamp(value, 0, patientsAdmitted);
		}
	}

	public int PatientsDied
	{
		get
		{
			return patientsDied;
		}
		set
		{
			patientsDied = Mathf.Clamp(value, 0, patientsAdmitted);
		}
	}

	public int GetTotalAdmittedNotPresent()
	{
		int presentInHospital = 0;
		List<Patient> patientsWithIllness = PersonManager.GetPatientsWithIllness(IllnessType);
		if(patientsWithIllness != null)
		{
			for(int i = 0; i < patientsWithIllness.Count; i++)
			{
				Patient current = patientsWithIllness[i];
				if(!current.IsCured())
				{
					presentInHospital++;
				}
			}
		}

		// Subtracts the patients with this illness who are not yet cured from the admission count.
		return PatientsAdmitted - presentInHospital;
	}

	public float GetSuccessRate()
	{
		if(patientsAdmitted == 0) 
		{
			return 0;
		}

		int admittedNotPresent = GetTotalAdmittedNotPresent();
		// Returns zero when no admission has finished. Unlike the overall rate, this one is not
		// clamped to 1.
		if(admittedNotPresent <= 0)
		{
			return 0;
		}

		return (float)patientsCured / (float)admittedNotPresent;
	}

	public bool ShouldBeSaved()
	{
		// Only illnesses with at least one admission need saving.
		return patientsAdmitted > 0;
	}
}

public class IllnessTypeComparer : IEqualityComparer<IllnessType>
{
	public bool Equals(IllnessType x, IllnessType y)
	{
		return x == y;
	}
	
	public int GetHashCode(IllnessType obj)
	{
		return (int)obj;
	}
}
