/*
 * A lobby desk prop that reuses one patient-helper rig for all orientations. For each rotation it
 * turns and mirrors the rig's parent, where the base class rotates the whole model. Room rotation
 * is stored on the prop itself, and the staff helper is chosen by rotation rather than by the
 * index passed in.
 */
using UnityEngine;

public class LobbyDeskController : PropController
{
    /// <summary>
    /// Unlike the base version, the room-owned case is not treated specially. Only the current
    /// rotation's display is shown, and then the helper rig is oriented.
    /// </summary>
    public override void SetModelRotation()
    {
        ToggleModelBasedOnRotation();
        SetHelperRotation();
    }

    public override void RotateRoomPropModel(ItemRotation rotation)
    {
        Prop prop = GridItem as Prop;
        if (prop == null)
            return;

        // The rotation is stored on the prop data rather than applied to the model transform.
        prop.SetRotation(rotation);
    }

    private void SetHelperRotation()
    {
        ItemRotation rotation = GridItem.CurrentItemRotation;
        float zAngle = 0f;
        // Yaw by rotation: DOWN is -90, UP is 90, RIGHT is 180, and LEFT keeps 0.
        if (rotation == ItemRotation.DOWN)
        {
            zAngle = -90f;
        }
        else if (rotation == ItemRotation.UP)
        {
            zAngle = 90f;
        }
        else if (rotation == ItemRotation.RIGHT)
        {
            zAngle = 180f;
        }

        Vector3 rotationVector = new Vector3(0f, zAngle, 0f);
        // Rotates the parent of the first patient helper. This requires at least one patient
        // helper to have been loaded.
        PatientHelpers[0].transform.parent.transform.rotation = Quaternion.Euler(rotationVector);

        // LEFT and RIGHT also mirror the rig on z. For example, RIGHT gives yaw 180 and scale (1,
        // 1, -1).
        int scaleFactor = rotation == ItemRotation.LEFT || rotation == ItemRotation.RIGHT ? -1 : 1;
        PatientHelpers[0].transform.parent.transform.localScale = new Vector3(1f, 1f, scaleFactor);
    }



    /// <summary>
    /// The index argument is ignored. The helper at the position of the current rotation's enum
    /// value is returned, or null with an error when the list is too short.
    /// </summary>
    public override GameObject GetStaffHelper(int index)
    {
        int rotationIndex = (int)GridItem.CurrentItemRotation;
        if (rotationIndex < 0 || rotationIndex >= StaffHelpers.Count)
        {
            Debug.LogError("Lobby desk does not have staff helper #" + rotationIndex);
            return null;
        }

        return StaffHelpers[rotationIndex];
    }
}
