/*
 * Saved form of a city patient group, holding a count and a list of illness types, which can be
 * applied to an existing group or used to create a new one.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Serializeable patient group container.
/// </summary>
public class CityPatientGroupContainer : DataContainer
{
    [JsonProperty("group_count")]
    public int GroupCount;

    [JsonProperty("group_illnesses")]
    public List<IllnessType> IllnessTypes;

    [JsonConstructor]
    public CityPatientGroupContainer()
    {

    }

    /// <summary>
    /// The group must not be null, since its members are read directly.
    /// </summary>
    public CityPatientGroupContainer(CityPatientGroup group)
    {
        GroupCount = group.GroupCount;
        IllnessTypes = group.IllnessTypes;
    }

    /// <summary>
    /// Sets saved values to patient group.
    /// </summary>
    public CityPatientGroup InitPatientGroup(CityPatientGroup group)
    {
        // A null group is replaced by a new one built from the saved values; otherwise the given
        // group is updated in place and returned.
        if (group == null)
        {
            return new CityPatientGroup(GroupCount, IllnessTypes);
        }

        group.GroupCount = this.GroupCount;
        group.IllnessTypes = this.IllnessTypes;

        return group;
    }
}
