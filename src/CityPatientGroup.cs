using System.Collections.Generic;

/// <summary>
/// A group of patients waiting in the city, all with illnesses of the list, that an ambulance
/// brings in together for a price. The trip takes longer the bigger the group; afterwards the
/// ambulance refuels before it can go out again.
/// </summary>
public class CityPatientGroup
{
    private const int PricePerPatient = 100;
    private const int BaseReturnTime = 60;
    private const int ReturnTimePerPatient = 20;
    private const int RecoverTime = 300;

    public int GroupCount;

    public List<IllnessType> IllnessTypes;

    public CityPatientGroup(int groupCount, List<IllnessType> illnessTypes)
    {
        GroupCount = groupCount;
        IllnessTypes = illnessTypes;
    }

    /// <summary>
    /// Seconds the ambulance takes to bring the group in.
    /// </summary>
    public int ReturnTime
    {
        get { return BaseReturnTime + ReturnTimePerPatient * GroupCount; }
    }

    /// <summary>
    /// Seconds the ambulance refuels after bringing the group in.
    /// </summary>
    public int AmbulanceRecoverTime
    {
        get { return RecoverTime; }
    }

    public int GetPrice()
    {
        return PricePerPatient * GroupCount;
    }
}
