/*
 * Carries one illness's patient counts between the live IllnessStats and the saved JSON. The stats
 * constructor copies the counts out for saving, and InitStats copies loaded counts back in.
 */
using Newtonsoft.Json;

/// <summary>
/// Saved counts of one illness: patients admitted, cured and died.
/// </summary>
public class IllnessStatsContainer : DataContainer
{
    [JsonProperty("illness")]
    public IllnessType IllnessType;

    [JsonProperty("admitted")]
    public int PatientsAdmitted;

    /// <summary>
    /// Ignore leaves a zero count out of the JSON, and on load a missing count stays 0. An illness
    /// with no cures or deaths therefore saves as just its type and admitted count.
    /// </summary>
    [JsonProperty("cured", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int PatientsCured;

    [JsonProperty("died", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int PatientsDied;

    [JsonConstructor]
    public IllnessStatsContainer()
    {
    }

    public IllnessStatsContainer(IllnessStats stats)
    {
        // A null stats leaves every field at its default value.
        if (stats == null)
        {
            return;
        }

        IllnessType = stats.IllnessType;
        PatientsAdmitted = stats.PatientsAdmitted;
        PatientsCured = stats.PatientsCured;
        PatientsDied = stats.PatientsDied;
    }

    public IllnessType GetIllness()
    {
        return IllnessType;
    }

    public void InitStats(IllnessStats stats)
    {
        if (stats == null)
        {
            return;
        }

        // admitted first: the cured and died counts are clamped to it
        stats.PatientsAdmitted = PatientsAdmitted;
        stats.PatientsCured = PatientsCured;
        stats.PatientsDied = PatientsDied;
    }
}
