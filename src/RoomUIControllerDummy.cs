/*
 * Room UI controller that does nothing, attached to rooms when testing; its claim money marker
 * position is always the world origin.
 */
using UnityEngine;

public class RoomUIControllerDummy : IRoomUIController
{
    public void Init(GridItem gridItem)
    {
        //none
    }

    public void ToggleRangeImage(bool show)
    {
        //none
    }

    public void ToggleUnreachableImage(bool show)
    {
        //none
    }

    public Vector3 GetClaimMoneyMarkerPosition()
    {
        return Vector3.zero;
    }

    public void RoomSelected()
    {
        //none
    }

    public void RoomDeselected()
    {
        //none
    }
}
