/// <summary>
/// Shows its alert while HospitalAlertManager's main UI alert flag is set.
/// </summary>
public class UIAlertMainButtonsList : UIAlertIcon {
    protected override bool ShouldShow() {
        return HospitalAlertManager.Instance.ShouldShowMainUIAlert;
    }
}
