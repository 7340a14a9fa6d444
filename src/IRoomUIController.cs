/// <summary>
/// The world UI shown over a room.
/// </summary>
public interface IRoomUIController : IGridItemUIController
{
    void RoomSelected();

    void RoomDeselected();
}
