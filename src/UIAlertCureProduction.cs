/*
 * Shows its alert when any of three production queues has a slot ready to claim: the warehouse
 * production, or the research-craft instant or timed production. A source is skipped when it or
 * its owner is null, and showing the alert also raises the shared main-button alert flag.
 */
using UnityEngine;
using DoozyUI;
public class UIAlertCureProduction : UIAlertIcon {
    protected override bool ShouldShow() {
        //If any production is ready to claim, show the alert
        if (Warehouse.PlayerWarehouse != null && 
            Warehouse.PlayerWarehouse.Production != null && 
            Warehouse.PlayerWarehouse.Production.IsAnySlotReadyToClaim()) {
            return true;
        }
        if (ResearchCraftManager.Instance != null && 
            ResearchCraftManager.Instance.InstantProduction != null && 
            ResearchCraftManager.Instance.InstantProduction.IsAnySlotReadyToClaim()) {
            return true;
        }
        if (ResearchCraftManager.Instance != null && 
            ResearchCraftManager.Instance.TimedProduction != null && 
            ResearchCraftManager.Instance.TimedProduction.IsAnySlotReadyToClaim()) {
            return true;
        }
        return false;
    }

    protected override void ToggleDisplay(bool show) {
        base.ToggleDisplay(show);
        if (show) {
            //Production has finished, we could alert on the main button
            HospitalAlertManager.Instance.ShouldShowMainUIAlert = true;
        }
    }
}
