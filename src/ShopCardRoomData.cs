/// <summary>
/// Holds the room type shown by one card in the room list.
/// </summary>
public class ShopCardRoomData
{
    public RoomType RoomType;
    public ShopCardRoomData(RoomType type)
    {
        RoomType = type;
    }
}
