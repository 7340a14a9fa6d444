using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * A patient's needs: one holder per need, made by the need's manager from the quality the
 * player's reputation makes patients expect. The toilet, drinks and cafe needs are handled by the
 * patient himself: each counts down one step per diagnosis room he visits, and once it is down
 * he goes to sate it.
 */
public class PatientNeedController
{
    public class PatientNeedHolder
    {
        public int ExpectedQuality;

        public int MinValue;

        public int MaxValue;

        private float value;

        public bool IsSated;

        public bool IsSatedSuccessfully;

        public PatientNeedHolder(int expectedQuality, int minValue, int maxValue, float initialValue)
        {
            ExpectedQuality = expectedQuality;
            MinValue = minValue;
            MaxValue = maxValue;
            Value = initialValue;
        }

        public float Value
        {
            get { return value; }
            set { this.value = Mathf.Clamp(value, MinValue, MaxValue); }
        }

        public void SateNeed(bool success)
        {
            IsSated = true;
            IsSatedSuccessfully = success;
        }

        public void UnsateNeed()
        {
            IsSated = false;
            IsSatedSuccessfully = false;
        }
    }

    private static readonly List<PatientNeedType> timeNeeds = new List<PatientNeedType>
    {
        PatientNeedType.Toilet,
        PatientNeedType.Drinks,
        PatientNeedType.Cafe
    };

    public Dictionary<PatientNeedType, PatientNeedHolder> PatientNeeds = new Dictionary<PatientNeedType, PatientNeedHolder>();

    /// <summary>
    /// The patient's needs he handles himself (the patient shuffles this list).
    /// </summary>
    public List<PatientNeedType> AutoHandledNeeds = new List<PatientNeedType>();

    public PatientNeedController(Patient patient)
    {
        foreach (PatientNeedType needType in Enum.GetValues(typeof(PatientNeedType)))
        {
            PatientNeedManager manager = PatientNeedManager.GetNeedManagerForNeed(needType);
            PatientNeedHolder holder = manager.CreateNeedHolderForPatient(manager.GetCurrentNeedLevel(), patient);
            if (holder == null)
            {
                continue;
            }
            PatientNeeds[needType] = holder;
            if (timeNeeds.Contains(needType))
            {
                AutoHandledNeeds.Add(needType);
            }
        }
    }

    public PatientNeedHolder GetNeedHolder(PatientNeedType need)
    {
        PatientNeedHolder holder;
        PatientNeeds.TryGetValue(need, out holder);
        return holder;
    }

    public float GetNeedValue(PatientNeedType need)
    {
        PatientNeedHolder holder = GetNeedHolder(need);
        return holder != null ? holder.Value : 0f;
    }

    public void SetNeedValue(PatientNeedType need, float value)
    {
        PatientNeedHolder holder = GetNeedHolder(need);
        if (holder != null)
        {
            holder.Value = value;
        }
    }

    public int GetExpectedNeedQuality(PatientNeedType need)
    {
        PatientNeedHolder holder = GetNeedHolder(need);
        return holder != null ? holder.ExpectedQuality : 0;
    }

    /// <summary>
    /// True once an unsated need has counted down to its minimum.
    /// </summary>
    public bool ShouldHandleNeed(PatientNeedType need)
    {
        PatientNeedHolder holder = GetNeedHolder(need);
        return holder != null && !holder.IsSated && holder.Value <= holder.MinValue;
    }

    public bool IsNeedSated(PatientNeedType need)
    {
        PatientNeedHolder holder = GetNeedHolder(need);
        return holder == null || holder.IsSated;
    }

    public bool IsNeedSatedSuccessfully(PatientNeedType need)
    {
        PatientNeedHolder holder = GetNeedHolder(need);
        return holder != null && holder.IsSatedSuccessfully;
    }

    public void SateNeed(PatientNeedType need, bool success)
    {
        PatientNeedHolder holder = GetNeedHolder(need);
        if (holder != null)
        {
            holder.SateNeed(success);
        }
    }

    public void UnsateNeed(PatientNeedType need)
    {
        PatientNeedHolder holder = GetNeedHolder(need);
        if (holder != null)
        {
            holder.UnsateNeed();
        }
    }

    /// <summary>
    /// One step of the self-handled needs, taken after each diagnosis room.
    /// </summary>
    public void UpdateTimeNeeds()
    {
        for (int i = 0; i < AutoHandledNeeds.Count; i++)
        {
            PatientNeedHolder holder = PatientNeeds[AutoHandledNeeds[i]];
            if (!holder.IsSated)
            {
                holder.Value -= 1f;
            }
        }
    }
}
