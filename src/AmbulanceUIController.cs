using DoozyUI;
using UnityEngine;

/// <summary>
/// The vehicles of one special patient generator (ambulances for special patients, helicopters for
/// VIPs): one vehicle in the hospital per slot of the generator, parked while its slot is not out on
/// a mission, and the panel about them.
/// </summary>
public class AmbulanceUIController : MonoBehaviour
{
    public PatientClass GeneratorType = PatientClass.Special;

    /// <summary>
    /// The vehicles parked at the hospital, in the order of the generator's slots.
    /// </summary>
    public GameObject[] Ambulances;

    protected SpecialPatientGenerator Generator
    {
        get { return SpecialPatientGenerator.GetGenerator(GeneratorType); }
    }

    public void HospitalLoadingFinished()
    {
        RefreshVehicles();
    }

    private void FixedUpdate()
    {
        if (GameLoopController.ShouldRunUpdate())
        {
            RefreshVehicles();
        }
    }

    private void RefreshVehicles()
    {
        SpecialPatientGenerator generator = Generator;
        if (generator == null)
        {
            return;
        }

        for (int i = 0; i < Ambulances.Length; i++)
        {
            AmbulanceSlot slot = i < generator.GetAmbulanceSlotsCount() ? generator.GetAmbulanceSlot(i) : null;
            bool parked = slot != null && !IsOnMission(slot);
            if (Ambulances[i] != null && Ambulances[i].activeSelf != parked)
            {
                Ambulances[i].SetActive(parked);
            }
        }
    }

    protected static bool IsOnMission(AmbulanceSlot slot)
    {
        return slot.TargetContainer != null || (slot.CityPatientGroup != null && !slot.IsRefuelling);
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
        if (show)
        {
            Refresh();
        }
    }

    public virtual void Refresh()
    {
        RefreshVehicles();
    }
}
