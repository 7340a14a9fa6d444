/*
 * Satisfies IPropController without behaviour: the interaction direction is the zero vector,
 * helper lookups return null, and the setup, upgrade, rotation, bin-state and renderer calls below
 * do nothing.
 */
using UnityEngine;

public class PropControllerDummy : GridItemControllerDummy, IPropController
{
    public Vector3 GetInteractionDirection()
    {
        return Vector3.zero;
    }

    /// <summary>
    /// The result is null for any index, including out-of-range ones, so callers must cope with
    /// having no helper object.
    /// </summary>
    public GameObject GetPatientHelper(int index)
    {
        return null;
    }

    public GameObject GetStaffHelper(int index)
    {
        return null;
    }

    public void InitRoomProp(Room room)
    {
        //none
    }

    public void PropUpgraded()
    {
        //none
    }

    public void RotateRoomPropModel(ItemRotation rotation)
    {
        //none
    }

    public void SetModelRotation()
    {
        //none
    }

    public void UpdateBinState(int binState)
    {
        //none
    }

    public void UpdateModelRenderer()
    {
        //none
    }
}
