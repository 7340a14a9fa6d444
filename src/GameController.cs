using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's hands in the hospital. Holds the selected room, prop or person and the game state
/// that goes with it: details of what was tapped, placing a bought room or prop, moving a placed
/// one (RoomPlacement, PropPlacement, RoomMovement, PropMovement). A bought item is paid for when
/// it is put down; a room then starts building, a stored room opens at once. Going back to idle
/// takes back a placement or move that is not finished. Also places the items of a loading
/// hospital and parents the hospital's objects.
/// </summary>
public class GameController : MonoBehaviour
{
    private static GameController instance;

    public static GameController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameController>();
            }
            return instance;
        }
    }

    public Room CurrentRoom;
    public Prop CurrentProp;
    public Person CurrentPerson;

    public GameObject RoomParent;
    public GameObject PropParent;
    public GameObject WallParent;
    public GameObject StaffParent;
    public GameObject PatientParent;
    public GameObject FilthParent;
    public GameObject ThoughtBubblesParent;

    // the stored room being placed again, if the room being placed is one
    private StoredRoomContainer placedStoredRoom;

    private static GameState CurrentState
    {
        get { return GameStateManager.Instance.CurrentGameState; }
        set { GameStateManager.Instance.CurrentGameState = value; }
    }

    public void CreateGameObjectParents()
    {
        RoomParent = GetOrCreateParent(RoomParent, "Rooms");
        PropParent = GetOrCreateParent(PropParent, "Props");
        WallParent = GetOrCreateParent(WallParent, "Walls");
        StaffParent = GetOrCreateParent(StaffParent, "Staff");
        PatientParent = GetOrCreateParent(PatientParent, "Patients");
        FilthParent = GetOrCreateParent(FilthParent, "Filth");
        ThoughtBubblesParent = GetOrCreateParent(ThoughtBubblesParent, "ThoughtBubbles");
    }

    private static GameObject GetOrCreateParent(GameObject parent, string name)
    {
        return parent != null ? parent : new GameObject(name);
    }

    #region Selection

    /// <summary>
    /// Selects what was tapped and shows its details; ignored while an item is being placed or moved.
    /// </summary>
    public void DetailsTapped(IInfoObject infoObject)
    {
        if (infoObject == null || GameStateManager.Instance.IsMovingGridItem())
        {
            return;
        }

        DeselectCurrentItem();
        CurrentState = GameState.Idle;
        if (!infoObject.DetailsSelected())
        {
            return;
        }

        GridItem gridItem = infoObject.GetGridItem();
        Person person = infoObject.GetPerson();
        if (gridItem is Room)
        {
            CurrentRoom = (Room)gridItem;
            CurrentState = GameState.RoomDetails;
        }
        else if (gridItem is Prop)
        {
            CurrentProp = (Prop)gridItem;
            CurrentState = GameState.PropDetails;
        }
        else if (person != null)
        {
            CurrentPerson = person;
            CurrentState = GameState.PersonDetails;
        }
    }

    public void DeselectCurrentItem()
    {
        if (CurrentRoom != null)
        {
            CurrentRoom.DetailsDeselected();
        }
        if (CurrentProp != null)
        {
            CurrentProp.DetailsDeselected();
        }
        if (CurrentPerson != null)
        {
            CurrentPerson.DetailsDeselected();
        }
        CurrentRoom = null;
        CurrentProp = null;
        CurrentPerson = null;
    }

    /// <summary>
    /// Takes back a placement or move in progress, deselects and goes back to the idle state.
    /// </summary>
    public void RevertToIdle()
    {
        switch (CurrentState)
        {
            case GameState.RoomPlacement:
                RemoveNewItem(CurrentRoom);
                placedStoredRoom = null;
                break;
            case GameState.PropPlacement:
                RemoveNewItem(CurrentProp);
                break;
            case GameState.RoomMovement:
                if (CurrentRoom != null)
                {
                    CurrentRoom.CancelRelocation();
                    PlaceRoomProps(CurrentRoom);
                    GridChanged();
                }
                break;
            case GameState.PropMovement:
                if (CurrentProp != null)
                {
                    CurrentProp.CancelRelocation();
                    GridChanged();
                }
                break;
        }

        DeselectCurrentItem();
        CurrentState = GameState.Idle;
    }

    private static void RemoveNewItem(GridItem item)
    {
        if (item == null)
        {
            return;
        }
        item.RemoveItem();
        item.GridItemController.Destroy();
        GridManager.Instance.CheckMapValidity(null);
    }

    #endregion

    #region Buying and placing

    /// <summary>
    /// Starts placing a room of the type (a stored one if there is one) at the free spot nearest
    /// to the middle of the screen. False when no spot is free.
    /// </summary>
    public bool BuyNewRoom(RoomType roomType)
    {
        RevertToIdle();

        Room room = RoomManager.CreateNewRoom(roomType);
        if (!MoveToFreeCell(room))
        {
            room.GridItemController.Destroy();
            return false;
        }

        placedStoredRoom = RoomManager.StoredRooms.Find(stored => stored.RoomType == roomType);
        CurrentRoom = room;
        room.SetIsBeingRelocated(true);
        room.EnableDrag();
        CurrentState = GameState.RoomPlacement;

        TutorialActionManager.RoomPlacementStarted(room);
        return true;
    }

    /// <summary>
    /// Starts placing a prop of the type and variation, if the player may buy it and a spot is free.
    /// </summary>
    public bool BuyNewProp(PropType propType, int variation)
    {
        if (!PropManager.CanPurchaseProp(propType, variation))
        {
            return false;
        }

        RevertToIdle();

        Prop prop = PropManager.CreateNewProp(propType, variation);
        if (!MoveToFreeCell(prop))
        {
            prop.GridItemController.Destroy();
            return false;
        }

        CurrentProp = prop;
        prop.SetIsBeingRelocated(true);
        prop.EnableDrag();
        CurrentState = GameState.PropPlacement;

        TutorialActionManager.PropPlacementStarted(prop);
        return true;
    }

    /// <summary>
    /// Starts moving a placed room or corridor prop.
    /// </summary>
    public bool BeginItemMovement(GridItem item)
    {
        if (item == null || !item.CanBeMoved() || GameStateManager.Instance.IsMovingGridItem())
        {
            return false;
        }

        DeselectCurrentItem();
        Room room = item as Room;
        if (room != null)
        {
            for (int i = 0; i < room.RoomProps.Count; i++)
            {
                room.RoomProps[i].RemoveItem();
            }
            room.BeginRelocation();
            CurrentRoom = room;
            CurrentState = GameState.RoomMovement;
        }
        else
        {
            item.BeginRelocation();
            CurrentProp = (Prop)item;
            CurrentState = GameState.PropMovement;
        }
        return true;
    }

    /// <summary>
    /// Drags the item being placed or moved onto the cell.
    /// </summary>
    public void MoveCurrentItemToCell(GridCell cell)
    {
        GridItem item = GetMovingItem();
        if (item != null)
        {
            item.MoveToCell(cell, false);
        }
    }

    public void RotateCurrentItem()
    {
        GridItem item = GetMovingItem();
        if (item is Room)
        {
            ((Room)item).RotateRoomOnce();
        }
        else if (item is Prop && ((Prop)item).IsRotatable)
        {
            ((Prop)item).RotateOnce();
        }
    }

    /// <summary>
    /// Puts down the item being placed or moved, if its spot is valid and, for a bought item, the
    /// player can pay for it.
    /// </summary>
    public bool PlaceCurrentItem()
    {
        GridItem item = GetMovingItem();
        if (item == null || !item.IsPositionValid() || !GridManager.Instance.IsMapValid)
        {
            return false;
        }

        Room room = CurrentRoom;
        GameState state = CurrentState;
        if (state == GameState.RoomPlacement)
        {
            if (!PlaceNewRoom(room))
            {
                return false;
            }
        }
        else if (state == GameState.PropPlacement)
        {
            if (!PlaceNewProp(CurrentProp))
            {
                return false;
            }
        }
        else if (state == GameState.RoomMovement)
        {
            room.FixPosition();
            room.FinishRoomPlacement();
            PlaceRoomProps(room);
            room.ItemMoved();
        }
        else
        {
            CurrentProp.FixPosition();
            CurrentProp.ItemMoved();
        }

        GridChanged();
        placedStoredRoom = null;
        DeselectCurrentItem();
        CurrentState = GameState.Idle;

        if (state == GameState.RoomPlacement)
        {
            TutorialActionManager.RoomPlaced(room);
        }
        return true;
    }

    private bool PlaceNewRoom(Room room)
    {
        StoredRoomContainer storedRoom = placedStoredRoom;
        if (storedRoom == null)
        {
            int price = RoomDefinition.GetRoomPrice(room.RoomType);
            if (!PlayerProfile.CurrentPlayer.Pay(price, Currency.Regular))
            {
                return false;
            }
            UIController.Instance.PlayerReceivedMoney(-price);
        }

        room.FixPosition();
        if (storedRoom != null)
        {
            RoomManager.StoredRooms.Remove(storedRoom);
            room.Level = storedRoom.Level;
            room.OpenConstructedRoom(true);
            room.AddEquipment(storedRoom.GetStoredEquipmentItems());
        }
        else
        {
            room.InitConstruction();
        }
        return true;
    }

    private static bool PlaceNewProp(Prop prop)
    {
        int price = PropDefinition.GetPropPrice(prop.PropType, prop.ModelVariation);
        Currency currency = PropDefinition.GetPropCurrency(prop.PropType, prop.ModelVariation);
        if (!PlayerProfile.CurrentPlayer.Pay(price, currency))
        {
            return false;
        }
        UIController.Instance.PlayerReceivedMoney(-price, currency);

        prop.FixPosition();
        prop.FinishPropPlacement();
        QuestManager.PropPlaced(prop);
        return true;
    }

    /// <summary>
    /// Cancels the placement or move in progress, unless the tutorial needs it finished.
    /// </summary>
    public bool CancelCurrentItemPlacement()
    {
        GameState state = CurrentState;
        bool canCancel = state == GameState.RoomPlacement || state == GameState.PropPlacement
            ? TutorialActionManager.CanCancelItemPlacement()
            : TutorialActionManager.CanCancelItemMovement();
        if (!canCancel)
        {
            return false;
        }

        RevertToIdle();
        return true;
    }

    /// <summary>
    /// Takes the selected (or moved) open room off the grid into storage, with its level and equipment.
    /// </summary>
    public bool StoreCurrentRoom()
    {
        Room room = CurrentRoom;
        GameState state = CurrentState;
        if (room == null || (state != GameState.RoomDetails && state != GameState.RoomMovement) ||
            !room.CanBeMoved() || room.IsBeingUpgraded)
        {
            return false;
        }

        RoomManager.StoreRoom(room.RoomType, room.Level, room.GetPermanentEquipmentItems());
        room.ItemDeleted();
        room.RemoveItem();
        room.GridItemController.Destroy();
        CurrentRoom = null;

        GridChanged();
        IllnessManager.UpdateHospitalCurableIllnesses();
        CurrentState = GameState.Idle;
        return true;
    }

    /// <summary>
    /// Sells the corridor prop being moved for its refund.
    /// </summary>
    public bool SellCurrentProp()
    {
        Prop prop = CurrentProp;
        if (prop == null || CurrentState != GameState.PropMovement || !prop.CanBeRemoved())
        {
            return false;
        }

        prop.Refund();
        prop.ItemDeleted();
        prop.RemoveItem();
        prop.GridItemController.Destroy();
        CurrentProp = null;

        GridChanged();
        CurrentState = GameState.Idle;
        return true;
    }

    private GridItem GetMovingItem()
    {
        switch (CurrentState)
        {
            case GameState.RoomPlacement:
            case GameState.RoomMovement:
                return CurrentRoom;
            case GameState.PropPlacement:
            case GameState.PropMovement:
                return CurrentProp;
            default:
                return null;
        }
    }

    /// <summary>
    /// Moves the item to the nearest open cell where it can be put down.
    /// </summary>
    private static bool MoveToFreeCell(GridItem item)
    {
        Vector3 origin = GetScreenCenterOnGround();
        List<GridCell> cells = new List<GridCell>();
        List<GridBlock> blocks = BlockManager.Instance.GetOpenedBlocks();
        for (int i = 0; i < blocks.Count; i++)
        {
            cells.AddRange(blocks[i].Cells);
        }
        cells.Sort((a, b) => (a.Position - origin).sqrMagnitude.CompareTo((b.Position - origin).sqrMagnitude));

        for (int i = 0; i < cells.Count; i++)
        {
            item.SetItemPosition(cells[i]);
            if (!item.IsPositionValid())
            {
                continue;
            }
            item.MoveToCell(cells[i], true);
            if (item.IsPositionValid())
            {
                return true;
            }
        }
        GridManager.Instance.CheckMapValidity(null);
        return false;
    }

    private static Vector3 GetScreenCenterOnGround()
    {
        Camera camera = Camera.main;
        if (camera != null && camera.transform.forward.y < 0f)
        {
            Vector3 position = camera.transform.position;
            Vector3 direction = camera.transform.forward;
            return position - direction * (position.y / direction.y);
        }
        return Hospital.Instance.HospitalEntrance.Position;
    }

    /// <summary>
    /// Puts a room's props back around its centre, after the room was lifted.
    /// </summary>
    private static void PlaceRoomProps(Room room)
    {
        for (int i = 0; i < room.RoomProps.Count; i++)
        {
            room.RoomProps[i].SetItemPosition(room.CenterCell);
            room.RoomProps[i].FixPosition();
        }
    }

    private static void GridChanged()
    {
        GridManager.Instance.CheckMapValidity(null);
        GridManager.Instance.FindAllReachableCells();
        PathManager.Instance.GridStateChanged();
    }

    #endregion

    #region Loading a hospital

    public Room CompletelyPlaceRoom(RoomType roomType, Vector2 position, ItemRotation rotation, long id, int level)
    {
        Room room = CreateRoomAt(roomType, position, rotation, id);
        room.Level = level;
        room.FixPosition();
        room.FinishRoomPlacement();
        return room;
    }

    public Room CompletelyPlaceConstructionSite(RoomType roomType, Vector2 position, ItemRotation rotation,
                                                double constructionStartTime, double constructionEndTime, long id)
    {
        Room room = CreateRoomAt(roomType, position, rotation, id);
        room.FixPosition();
        room.InitConstruction();
        room.ConstructionTimer = new TimeObject(TimeManager.UnixTimeStampToDateTime(constructionStartTime),
                                                TimeManager.UnixTimeStampToDateTime(constructionEndTime));
        return room;
    }

    public Prop CompletelyPlaceProp(PropType propType, Vector2 position, ItemRotation rotation, int modelVariation, long id)
    {
        Prop prop = PropManager.CreateNewProp(propType, modelVariation);
        SetLoadedItemId(prop, id);
        prop.SetRotation(rotation);
        prop.SetItemPosition(GridManager.Instance.GetGridCell(position));
        prop.FixPosition();
        return prop;
    }

    private static Room CreateRoomAt(RoomType roomType, Vector2 position, ItemRotation rotation, long id)
    {
        Room room = RoomManager.CreateNewRoom(roomType);
        SetLoadedItemId(room, id);
        room.SetRoomRotation(rotation);
        room.SetItemPosition(GridManager.Instance.GetGridCell(position));
        return room;
    }

    /// <summary>
    /// Gives a loaded item its saved id; items made later get ids above it.
    /// </summary>
    private static void SetLoadedItemId(GridItem item, long id)
    {
        if (id == -1)
        {
            return;
        }
        item.ItemId = id;
        if (id >= GridItem.ItemIdGenerator)
        {
            GridItem.ItemIdGenerator = id + 1;
        }
    }

    #endregion
}
