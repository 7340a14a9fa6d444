/*
 * Keeps three static lists of rooms that the whole game shares, and answers purchase, timing and
 * cost questions from them. CreateNewRoom builds a room and attaches its controllers,
 * AutoPlaceProps then puts its centre prop in place, and AddRoom or AddConstructionSite files it.
 * A room must be filed before it counts toward its type's limit in CanPurchaseRoom. ClearRooms
 * tears down every room in the first two lists and empties all three. Instant-finish prices and
 * bought times for construction and upgrades share one diamonds-per-minute rate.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the hospital's rooms: the open ones (PlacedRooms), the ones being built or built and not
/// opened yet (ConstructionSites) and the ones put in storage (StoredRooms). Decides whether a room
/// can be bought, how long building and upgrading take and what finishing them at once costs.
/// </summary>
public class RoomManager
{
    // building takes a tenth of a second per coin of the room's price
    private const float ConstructionSecondsPerCoin = 0.1f;
    /// <summary>
    /// Floor on building time. A room priced 50 coins would take 5 seconds at the per-coin rate, so
    /// it takes 10 instead; one priced 1000 coins takes 100.
    /// </summary>
    private const float MinConstructionTime = 10f;

    // upgrade time by the room's current level
    private static readonly float[] UpgradeTimes = { 300f, 1800f, 3600f, 7200f };

    // finishing a timer at once costs a diamond per minute left
    private const float SecondsPerDiamond = 60f;

    // the prop each room type stands around
    private static readonly Dictionary<RoomType, PropType> RoomCenterProps = new Dictionary<RoomType, PropType>(new RoomTypeComparer())
    {
        { RoomType.Reception, PropType.LobbyDesk },
        { RoomType.GP, PropType.GPCenterProp },
        { RoomType.ORL, PropType.ORLCenterProp },
        { RoomType.Pharmacy, PropType.PharmacyCenterProp },
        { RoomType.Pulmo, PropType.PulmoCenterProp },
        { RoomType.Lab, PropType.LabCenterProp },
        { RoomType.XRay, PropType.XRayCenterProp },
        { RoomType.Cardiologist, PropType.CardioCenterProp },
        { RoomType.HandymanCloset, PropType.HandyCenterProp },
        { RoomType.StaffRoom, PropType.StaffRoomCenterProp },
        { RoomType.Toilet, PropType.ToiletCenterProp },
        { RoomType.Cafe, PropType.CafeCenterProp },
        { RoomType.Psychologist, PropType.PsychiatristCenterProp },
        { RoomType.Gastro, PropType.GastrologistCenterProp },
        { RoomType.Ultrasound, PropType.UltrasoundCenterProp }
    };

    /// <summary>
    /// Open rooms. Entries may be null, and every query and teardown here skips null entries.
    /// </summary>
    public static List<Room> PlacedRooms = new List<Room>();
    /// <summary>
    /// Rooms being built, or built and not yet opened. They are kept apart from PlacedRooms, so
    /// lookups and counts include them only when asked.
    /// </summary>
    public static List<Room> ConstructionSites = new List<Room>();
    /// <summary>
    /// Rooms taken out of the hospital, held only as type, level and equipment, with no grid
    /// objects. Duplicates are allowed, and each one counts as one stored room.
    /// </summary>
    public static List<StoredRoomContainer> StoredRooms = new List<StoredRoomContainer>();

    #region Creating rooms

    /// <summary>
    /// The handyman closet gets its own Room subclass; every other type is a plain Room. The room
    /// is initialised with its type before its controllers are attached, and it is not added to any
    /// list here.
    /// </summary>
    public static Room CreateNewRoom(RoomType roomType)
    {
        Room room = roomType == RoomType.HandymanCloset ? new HandymanCloset() : new Room();
        room.Init(roomType);
        AttachRoomControllers(room);
        return room;
    }

    /// <summary>
    /// One object serves as both the grid item controller and the room controller, and one as both
    /// UI controllers. In testing these are dummies with no scene object; otherwise they live on a
    /// base object taken from the pool.
    /// </summary>
    private static void AttachRoomControllers(Room room)
    {
        if (HossimSettings.IsTesting)
        {
            RoomControllerDummy controller = new RoomControllerDummy();
            room.GridItemController = controller;
            room.RoomController = controller;

            RoomUIControllerDummy uiController = new RoomUIControllerDummy();
            room.GridItemUIController = uiController;
            room.RoomUIController = uiController;
        }
        else
        {
            GameObject baseObject = PooledResourceManager.Instance.GetRoomBaseObject();

            // A RoomController already on the pooled object is destroyed and a new one is added,
            // so the room always gets a newly created controller. The UI controller, by contrast,
            // is reused when one is present.
            RoomController controller = baseObject.GetComponent<RoomController>();
            if (controller != null)
            {
                GameObject.Destroy(controller);
            }
            controller = baseObject.AddComponent<RoomController>();
            room.GridItemController = controller;
            room.RoomController = controller;

            WorldUI.RoomUIController uiController = baseObject.GetComponent<WorldUI.RoomUIController>();
            if (uiController == null)
            {
                uiController = baseObject.AddComponent<WorldUI.RoomUIController>();
            }
            room.GridItemUIController = uiController;
            room.RoomUIController = uiController;
        }
    }

    /// <summary>
    /// Places the room's prop at its centre.
    /// </summary>
    public static void AutoPlaceProps(Room room)
    {
        PropType propType;
        // Every RoomType except None has a centre prop in the table, so only None places nothing.
        if (RoomCenterProps.TryGetValue(room.RoomType, out propType))
        {
            PlacePropInRoom(room, propType, room.CenterCell, 0);
        }
    }

    /// <summary>
    /// The prop is created at the room's current level, tied to the room by OwningRoomId, fixed at
    /// the cell and added to RoomProps. When its controller isn't a PropController, the room-prop
    /// set-up is skipped.
    /// </summary>
    public static void PlacePropInRoom(Room room, PropType propType, GridCell cell, int variation)
    {
        Prop prop = PropManager.CreateNewProp(propType, variation, room.Level);
        prop.OwningRoomId = room.ItemId;
        prop.SetItemPosition(cell);
        prop.FixPosition();
        room.RoomProps.Add(prop);

        PropController propController = prop.PropController as PropController;
        if (propController != null)
        {
            propController.InitRoomProp(room);
        }
    }

    #endregion

    #region Lists

    /// <summary>
    /// Adding a room that is already listed does nothing, so each room appears once. RemoveRoom on
    /// a room that isn't listed also does nothing.
    /// </summary>
    public static void AddRoom(Room room)
    {
        if (!PlacedRooms.Contains(room))
        {
            PlacedRooms.Add(room);
        }
    }

    public static void RemoveRoom(Room room)
    {
        PlacedRooms.Remove(room);
    }

    public static void AddConstructionSite(Room room)
    {
        if (!ConstructionSites.Contains(room))
        {
            ConstructionSites.Add(room);
        }
    }

    public static void RemoveConstructionSite(Room room)
    {
        ConstructionSites.Remove(room);
    }

    /// <summary>
    /// Every call adds a new container, even for the same type and level.
    /// </summary>
    public static void StoreRoom(RoomType roomType, int level, List<WarehouseItemType> equipment)
    {
        StoredRooms.Add(new StoredRoomContainer(roomType, level, equipment));
    }

    public static void ClearRooms()
    {
        // Works on a copy that joins both lists, so the loop doesn't depend on PlacedRooms or
        // ConstructionSites staying unchanged while rooms are torn down. Each room frees its
        // treatment slots, drops its entrance and exit, releases its grid cells and destroys its
        // controller. Stored rooms own none of these, so they are only cleared.
        List<Room> rooms = new List<Room>(PlacedRooms);
        rooms.AddRange(ConstructionSites);
        for (int i = 0; i < rooms.Count; i++)
        {
            Room room = rooms[i];
            if (room == null)
            {
                continue;
            }
            for (int j = 0; j < room.TreatmentSlots.Count; j++)
            {
                room.TreatmentSlots[j].DeleteSlot();
            }
            room.RoomExit = null;
            room.RoomEntrance = null;
            room.ClearOverlappedCells();
            room.GridItemController.Destroy();
        }

        PlacedRooms.Clear();
        ConstructionSites.Clear();
        StoredRooms.Clear();
    }

    #endregion

    #region Queries

    /// <summary>
    /// Searches open rooms first, and construction sites only when asked. Returns null when no room
    /// has the id.
    /// </summary>
    public static Room GetRoomById(long roomId, bool includeConstructionSites = false)
    {
        Room room = PlacedRooms.Find(r => r != null && r.ItemId == roomId);
        if (room == null && includeConstructionSites)
        {
            room = ConstructionSites.Find(r => r != null && r.ItemId == roomId);
        }
        return room;
    }

    public static List<Room> GetPlacedRoomsOfType(RoomType roomType)
    {
        return PlacedRooms.FindAll(room => room != null && room.RoomType == roomType);
    }

    public static List<Room> GetConstructionSitesOfType(RoomType roomType)
    {
        return ConstructionSites.FindAll(room => room != null && room.RoomType == roomType);
    }

    /// <summary>
    /// Counts open rooms of the type, plus sites of the type when asked. For example, two open
    /// rooms and one site give 2, or 3 with includeUnderConstruction.
    /// </summary>
    public static int GetPlacedRoomsCount(RoomType roomType, bool includeUnderConstruction = false)
    {
        int count = GetPlacedRoomsOfType(roomType).Count;
        if (includeUnderConstruction)
        {
            count += GetConstructionSitesCount(roomType);
        }
        return count;
    }

    public static int GetConstructionSitesCount(RoomType roomType)
    {
        return GetConstructionSitesOfType(roomType).Count;
    }

    /// <summary>
    /// Returns how many stored containers have the type, not the containers themselves.
    /// </summary>
    public static int GetStoredRoomsOfType(RoomType roomType)
    {
        return StoredRooms.FindAll(stored => stored.RoomType == roomType).Count;
    }

    public static List<Room> GetPlacedRoomsInRegion(int regionId, bool includeConstructionSites)
    {
        List<Room> rooms = PlacedRooms.FindAll(room => IsRoomInRegion(room, regionId));
        if (includeConstructionSites)
        {
            rooms.AddRange(ConstructionSites.FindAll(room => IsRoomInRegion(room, regionId)));
        }
        return rooms;
    }

    /// <summary>
    /// A room without a centre cell belongs to no region.
    /// </summary>
    private static bool IsRoomInRegion(Room room, int regionId)
    {
        return room != null && room.CenterCell != null && room.CenterCell.BlockRegion == regionId;
    }

    #endregion

    #region Buying, building and upgrading

    /// <summary>
    /// Only one room is built at a time.
    /// </summary>
    public static bool IsConstructionAllowed()
    {
        // A site whose IsUnderConstruction is false does not block new building.
        return !ConstructionSites.Exists(room => room != null && room.IsUnderConstruction);
    }

    /// <summary>
    /// A stored room of the type can always be placed again. Otherwise building must be free, the
    /// type unlocked, the price affordable and fewer rooms of the type placed or being built than
    /// the player's level allows.
    /// </summary>
    public static bool CanPurchaseRoom(RoomType roomType)
    {
        // The checks run in this order, so a stored room skips the lock, price and limit checks.
        // Limit example: with two allowed at the player's level, one open room and one site give 2
        // < 2, which is false.
        if (GetStoredRoomsOfType(roomType) > 0)
        {
            return true;
        }

        int playerLevel = PlayerProfile.CurrentPlayer.Level;
        if (!IsConstructionAllowed() || playerLevel < RoomDefinition.GetRoomUnlockLevel(roomType))
        {
            return false;
        }
        if (!PlayerProfile.CurrentPlayer.CanPay(RoomDefinition.GetRoomPrice(roomType), Currency.Regular))
        {
            return false;
        }
        return GetPlacedRoomsCount(roomType, true) < RoomDefinition.GetAllowedRoomsForType(roomType, playerLevel);
    }

    public static float GetRoomConstructionTime(RoomType roomType)
    {
        return Mathf.Max(MinConstructionTime, RoomDefinition.GetRoomPrice(roomType) * ConstructionSecondsPerCoin);
    }

    public static float GetRoomUpgradeTime(int level)
    {
        // Levels past the table use the last entry and negative levels use the first. Level 7
        // gives 7200 seconds, and level -1 gives 300.
        return UpgradeTimes[Mathf.Clamp(level, 0, UpgradeTimes.Length - 1)];
    }

    /// <summary>
    /// When ShouldInstantConstructionBeFree says so, finishing is free. Otherwise the whole seconds
    /// are priced at the same rate as an upgrade.
    /// </summary>
    public static int GetRoomInstantConstructionCost(int seconds)
    {
        if (TutorialActionManager.ShouldInstantConstructionBeFree())
        {
            return 0;
        }
        return GetInstantCost(seconds);
    }

    public static int GetRoomInstantUpgradeCost(float seconds)
    {
        return GetInstantCost(seconds);
    }

    /// <summary>
    /// The seconds of building the given diamonds would finish, at most the whole building time.
    /// </summary>
    public static int GetInstantConstructionTimeForDiamonds(float requiredTime, int diamonds)
    {
        return GetInstantTime(requiredTime, diamonds);
    }

    public static int GetInstantUpgradeTimeForDiamonds(float requiredTime, int diamonds)
    {
        return GetInstantTime(requiredTime, diamonds);
    }

    private static int GetInstantCost(float seconds)
    {
        // Timers at or under the free threshold cost nothing. Above it, each started minute costs
        // one diamond, with at least one: 125 seconds, if above the threshold, cost ceil(2.08) =
        // 3.
        if (seconds <= HossimSettings.InstantTimerCostFreeTime)
        {
            return 0;
        }
        return Mathf.Max(1, Mathf.CeilToInt(seconds / SecondsPerDiamond));
    }

    private static int GetInstantTime(float requiredTime, int diamonds)
    {
        // The time bought is capped at the time left and cut to whole seconds. With 150.5 seconds
        // needed, 2 diamonds give 120, and 3 diamonds give min(150.5, 180) = 150.
        return (int)Mathf.Min(requiredTime, diamonds * SecondsPerDiamond);
    }

    #endregion
}
