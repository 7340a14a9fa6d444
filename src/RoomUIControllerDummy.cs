using UnityEngine;

public class RoomUIControllerDummy : IRoomUIController
{
    public void Init(GridItem gridItem)
    {
        //none
    }

    public void ToggleRangeImage(bool flag)
    {
        //none
    }

    public void ToggleUnreachableImage(bool flag)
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
