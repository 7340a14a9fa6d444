/*
 * Shows its alert when the advisor controller reports more than zero alerts, and keeps it hidden
 * when that controller is missing. Showing the alert also raises the shared main-button alert
 * flag.
 */
using UnityEngine;
public class UIAlertAdvisorList : UIAlertIcon {
    protected override bool ShouldShow() {
        if (UIController.Instance.AdvisorUIController != null) {
            int count = UIController.Instance.AdvisorUIController.TotalAlertsCount;
            return count > 0;
        }
        return false;
    }

    protected override void ToggleDisplay(bool show) {
        base.ToggleDisplay(show);

        if (show)
        {
            //We could alert on the main button
            HospitalAlertManager.Instance.ShouldShowMainUIAlert = true;
        }
    }
}
