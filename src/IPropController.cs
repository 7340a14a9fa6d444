/*
 * Adds prop parts to a grid item's model: patient and staff helper objects by index, an
 * interaction direction, and upgrade, rotation and bin-state updates.
 */
using UnityEngine;

/// <summary>
/// The world model of a prop.
/// </summary>
public interface IPropController : IGridItemController
{
    GameObject GetPatientHelper(int index);

    GameObject GetStaffHelper(int index);

    Vector3 GetInteractionDirection();

    void PropUpgraded();

    void UpdateModelRenderer();

    void SetModelRotation();

    void RotateRoomPropModel(ItemRotation rotation);

    void UpdateBinState(int binState);
}
