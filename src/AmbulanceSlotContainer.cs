/*
 * Saved state of one ambulance slot. The constructor reads a live slot into JSON-friendly fields,
 * and InitAmbulanceSlot writes them back. The tracked patient is saved as an id and found again
 * through PersonManager. The return timer is saved as a Unix timestamp and restored as the number
 * of seconds remaining.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Contains data for an ambulance slot.
/// </summary>
public class AmbulanceSlotContainer : DataContainer
{
    /// <summary>
    /// Null values are left out of the JSON.
    /// </summary>
    [JsonProperty("container", NullValueHandling = NullValueHandling.Ignore)]
    public PatientContainer Container;

    [JsonProperty("group_container")]
    public CityPatientGroupContainer GroupContainer;

    /// <summary>
    /// A nullable id means "no tracked patient" is stored as an absent key.
    /// </summary>
    [JsonProperty("patient_id", NullValueHandling = NullValueHandling.Ignore)]
    public long? TrackedPatientId;

    /// <summary>
    /// Zero is the default and is left out, which covers a slot with no return timer.
    /// </summary>
    [JsonProperty("return_time", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public long ReturnTime;

    /// <summary>
    /// A negative map index on the slot is stored as null and then left out of the JSON.
    /// </summary>
    [JsonProperty("map_pos", NullValueHandling = NullValueHandling.Ignore)]
    public int? PatientMapPos;

    [JsonProperty("is_refuelling")]
    public bool IsRefuelling;

    [JsonConstructor]
    public AmbulanceSlotContainer()
    {

    }

    /// <summary>
    /// Converts AmbulanceSlot to serializable container.
    /// </summary>
    public AmbulanceSlotContainer(AmbulanceSlot slot)
    {
        if (slot == null)
        {
            return;
        }

        this.Container = slot.TargetContainer;
        if (slot.CityPatientGroup != null)
        {
            this.GroupContainer = new CityPatientGroupContainer(slot.CityPatientGroup);
        }

        if (slot.TrackedPatient != null)
        {
            this.TrackedPatientId = slot.TrackedPatient.PersonId;
        }
        else
        {
            this.TrackedPatientId = null;
        }

        // Only indices of 0 or more are kept. Example: -1 becomes null, and on load the slot's
        // index is then left unchanged.
        if (slot.PatientMapIndex >= 0)
        {
            this.PatientMapPos = slot.PatientMapIndex;
        }
        else
        {
            this.PatientMapPos = null;
        }

        // Only the timer's end time is saved, converted to a Unix timestamp.
        if (slot.ReturnTime != null)
        {
            this.ReturnTime = TimeManager.DateTimeToUnixTimeStamp(slot.ReturnTime.EndTime);
        }

        this.IsRefuelling = slot.IsRefuelling;
    }

    /// <summary>
    /// Sets saved values to a ambulance slot object.
    /// </summary>
    public void InitAmbulanceSlot(AmbulanceSlot slot)
    {
        if (slot == null)
        {
            return;
        }

        // Missing data keeps whatever the slot already holds, instead of clearing it.
        if (this.Container != null)
        {
            slot.TargetContainer = this.Container;
        }

        if (this.GroupContainer != null)
        {
            // The saved group is applied to the slot's current group, or to a new one when the
            // slot has none.
            slot.CityPatientGroup = this.GroupContainer.InitPatientGroup(slot.CityPatientGroup);
        }

        slot.IsRefuelling = this.IsRefuelling;

        // If the saved patient id no longer resolves, the method returns here, and the map index
        // and return time below are not restored.
        if (this.TrackedPatientId != null)
        {
            Patient trackedPatient = PersonManager.GetPatientById(this.TrackedPatientId.Value);
            if (trackedPatient == null)
            {
                return;
            }

            slot.TrackedPatient = trackedPatient;
        }

        if (this.PatientMapPos != null)
        {
            slot.PatientMapIndex = this.PatientMapPos.Value;
        }

        // Runs even when no timer was saved, with ReturnTime then 0. The end time becomes a
        // DateTime, and the seconds left until then are handed to the slot's timer.
        DateTime returnDate = TimeManager.UnixTimeStampToDateTime(this.ReturnTime);
        float secondsToEnd = (float)TimeManager.GetSecondsUntil(returnDate);
        slot.InitReturnTime(secondsToEnd);
    }
}
