/*
 * UI actions shared by several panels.
 */
public static class GeneralUIHelpers
{
    /// <summary>Selects the person in the hospital, as a tap on them would, and brings the camera over them.</summary>
    public static void SelectPerson(Person person)
    {
        if (person == null)
        {
            return;
        }
        GameController.Instance.DetailsTapped(person);
        CameraManager.Instance.AnimateCameraOverTarget(person.Position);
        UIController.Instance.UpdateUIState();
    }

    /// <summary>Opens the medical store where warehouse items are made, as its main UI button does.</summary>
    public static void GoToWarehouseStore()
    {
        UIController.Instance.WarehouseShopController.ToggleVisibility(true);
        UIController.Instance.WarehouseShopController.ShowProduction();
    }
}
