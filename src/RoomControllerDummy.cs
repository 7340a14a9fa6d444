/*
 * An IRoomController on the grid item dummy whose room calls all do nothing.
 */
using UnityEngine;

public class RoomControllerDummy : GridItemControllerDummy, IRoomController
{
    public void AnimateRoomDoors()
    {
    }

    public void RoomUpgraded()
    {
    }

    public void RotatePropModels()
    {
    }

    public void SetRoomDoor(GameObject door)
    {
    }
}
