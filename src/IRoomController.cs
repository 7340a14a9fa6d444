using UnityEngine;

/// <summary>
/// The world model of a room.
/// </summary>
public interface IRoomController : IGridItemController
{
    void RotatePropModels();

    void AnimateRoomDoors();

    void SetRoomDoor(GameObject door);

    void RoomUpgraded();
}
