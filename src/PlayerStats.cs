/*
 * Counts cured patients in total, special and VIP, and reports cure progress to the achievements
 * system.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStats
{
    public int TotalPatientsCured;

    public int SpecialPatientsCured;

    public int VipPatientsCured;

    public PlayerStats()
    {

    }

    public void Init()
    {
        this.SpecialPatientsCured = 0;
        this.TotalPatientsCured = 0;
        this.VipPatientsCured = 0;
    }

    public void PatientCured(Patient patient)
    {
        // A null patient changes nothing.
        if (patient != null)
        {
            this.TotalPatientsCured += 1;
            // Every cure adds achievement progress, and a VIP cure adds VIP progress as well; the
            // second argument is always 0 here.
            AchievementsManager.Instance.AddProgress(AchievementType.CurePatients, 0);

            if (patient.IsIllnessSpecial)
            {
                this.SpecialPatientsCured += 1;
            }

            if (patient.PatientClass == PatientClass.Vip)
            {
                this.VipPatientsCured += 1;
                AchievementsManager.Instance.AddProgress(AchievementType.CureVipPatients, 0);
            }
        }
    }
}
