using System.Collections.Generic;

/*
 * The advisor's info alerts, and whether the main buttons list has something new to point at.
 * It checks now and then whether an ambulance is free while special patients wait in the city,
 * and tells the player once each time that becomes so.
 */
public class HospitalAlertManager
{
    private static HospitalAlertManager instance = null;

    public static HospitalAlertManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HospitalAlertManager();
            }
            return instance;
        }
    }

    // Seconds between two checks of the alerts' conditions.
    private const float AlertCheckInterval = 1f;

    public List<HospitalAlert> Alerts = new List<HospitalAlert>();

    public bool ShouldShowMainUIAlert;

    private float alertCheckTimer = 0f;

    private readonly HospitalAlert ambulanceAlert = new HospitalAlert("HOSPITAL_ALERT_AMBULANCE_TITLE", "HOSPITAL_ALERT_AMBULANCE_TEXT", delegate
    {
        UIController.Instance.AdvisorUIController.ToggleVisibility(false);
        UIController.Instance.MainUIController.CityButtonClicked();
    });

    // Set while the ambulance alert's condition holds, even after the player removed the alert.
    private bool ambulanceAlertRaised;

    public void UpdateStep(float deltaTime)
    {
        alertCheckTimer -= deltaTime;
        if (alertCheckTimer > 0f)
        {
            return;
        }
        alertCheckTimer = AlertCheckInterval;
        CheckAmbulanceAlert();
    }

    public void CheckAmbulanceAlert()
    {
        if (!IsAmbulanceWaitingForRequest())
        {
            Alerts.Remove(ambulanceAlert);
            ambulanceAlertRaised = false;
        }
        else if (!ambulanceAlertRaised)
        {
            ambulanceAlertRaised = true;
            Alerts.Add(ambulanceAlert);
            ShouldShowMainUIAlert = true;
        }
    }

    public void RemoveAlert(HospitalAlert alert)
    {
        Alerts.Remove(alert);
    }

    public void ClearAlerts()
    {
        Alerts.Clear();
        ambulanceAlertRaised = false;
        ShouldShowMainUIAlert = false;
    }

    private static bool IsAmbulanceWaitingForRequest()
    {
        SpecialPatientGenerator generator = SpecialPatientGenerator.GetGenerator(PatientClass.Special);
        if (generator == null || generator.IsGeneratorLocked() || !generator.CanSendSpecialRequest())
        {
            return false;
        }
        for (int i = 0; i < generator.GetSpecialPatientsCount(); i++)
        {
            if (generator.GetSpecialPatient(i) != null)
            {
                return true;
            }
        }
        return false;
    }
}
