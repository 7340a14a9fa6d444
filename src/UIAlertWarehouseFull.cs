/*
 * Shows its alert while the player warehouse exists and reports that its overflow dialog should
 * show, and raises the shared main-button flag when shown.
 */
using UnityEngine;
using DoozyUI;

public class UIAlertWarehouseFull : UIAlertIcon {
    protected override bool ShouldShow() {
        return Warehouse.PlayerWarehouse != null && Warehouse.PlayerWarehouse.ShouldShowOverflowDialog();
    }

    protected override void ToggleDisplay(bool show) {
        base.ToggleDisplay(show);
        if (show) {
            //We could alert on the main button
            HospitalAlertManager.Instance.ShouldShowMainUIAlert = true;
        }
    }
}
