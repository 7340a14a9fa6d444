// The client's global game mode.
public enum GameState
{
    Idle,
    RoomPlacement,
    PropPlacement,
    PropDetails,
    RoomDetails,
    RoomMovement,
    PropMovement,
    PersonDetails
}
