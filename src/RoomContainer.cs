/*
 * Converts between a live Room and its JSON save form in both directions. The Room constructor
 * copies state and turns running timers into Unix timestamps. CreateRoomFromContainer reads
 * position and rotation from Coords and rebuilds the room through Hospital, choosing between a
 * construction site and a finished room.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Saved state of a room on the grid: type, place and facing, level, its building or upgrade
/// timer, stored money, condition and permanent equipment. A room with a construction end time
/// is loaded as a construction site.
/// </summary>
[Serializable]
public class RoomContainer : GridItemContainer {
    [JsonProperty("type")]
    public RoomType RoomType;
    /// <summary>
    /// Level 0 and zero stored money are left out of the JSON and read back as 0. The nullable
    /// fields appear only when they are set.
    /// </summary>
    [JsonProperty("level", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int Level;
    [JsonProperty("construction_start", NullValueHandling = NullValueHandling.Ignore)]
    public long? ConstructionStart;
    [JsonProperty("construction_end", NullValueHandling = NullValueHandling.Ignore)]
    public long? ConstructionEnd;
    [JsonProperty("upgrade_end", NullValueHandling = NullValueHandling.Ignore)]
    public long? UpgradeEnd;
    [JsonProperty("stored_money", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int StoredMoney;
    [JsonProperty("condition", NullValueHandling = NullValueHandling.Ignore)]
    public int? Condition;
    [JsonProperty("equipment", NullValueHandling = NullValueHandling.Ignore)]
    public List<EquipmentContainer> Equipment;

    [JsonConstructor]
    public RoomContainer () : base () {}

    public RoomContainer (Room room) : base (room) {
        if (room == null) return;

        ItemId = room.ItemId;
        RoomType = room.RoomType;
        Level = room.Level;
        StoredMoney = room.StoredMoney;
        Condition = room.RoomCondition;

        if (!room.IsRoomOpen && room.ConstructionTimer != null) {
            DateTime end = room.ConstructionTimer.EndTime;
            // The start is derived from the end minus the timer's duration. A timer ending at Unix
            // time 1000 with Duration 30 saves a start of 970.
            ConstructionStart = TimeManager.DateTimeToUnixTimeStamp(end.AddSeconds(-room.ConstructionTimer.Duration));
            ConstructionEnd = TimeManager.DateTimeToUnixTimeStamp(end);
        }
        if (room.IsBeingUpgraded && room.UpgradeTimer != null) {
            UpgradeEnd = TimeManager.DateTimeToUnixTimeStamp(room.UpgradeTimer.EndTime);
        }

        // Only equipment slots that hold equipment are saved. With none, the list stays null and
        // is omitted from the JSON.
        for (int i = 0; i < room.PermanentEquipment.Count; i++) {
            if (room.PermanentEquipment[i].HasEquipment()) {
                if (Equipment == null) Equipment = new List<EquipmentContainer>();
                Equipment.Add(new EquipmentContainer(room.PermanentEquipment[i].GetCurrentEquipment()));
            }
        }
    }

    public Room CreateRoomFromContainer() {
        UpdateLoadedContainer();
        // Coords holds x, y and the ItemRotation value, so it needs at least three entries.
        Vector2 position = new Vector2(Coords[0], Coords[1]);
        ItemRotation rotation = (ItemRotation) Coords[2];

        // A saved construction end means the room is unfinished. It is rebuilt as a construction
        // site, and level, stored money, condition, equipment and upgrade are not restored. A
        // missing start defaults to 0.
        if (ConstructionEnd.HasValue) {
            return Hospital.CreateConstructionSite(RoomType, position, rotation, ConstructionStart.GetValueOrDefault(), ConstructionEnd.Value, ItemId);
        }

        Room room = Hospital.CreateRoom(RoomType, position, rotation, ItemId, Level);
        room.StoredMoney = StoredMoney;
        if (Condition.HasValue) {
            room.RoomCondition = Condition.Value;
        }
        if (Equipment != null) {
            List<WarehouseItemType> items = new List<WarehouseItemType>();
            for (int i = 0; i < Equipment.Count; i++) {
                items.Add(Equipment[i].ItemType);
            }
            room.AddEquipment(items);
        }
        if (UpgradeEnd.HasValue) {
            // The upgrade timer restarts from now with the saved end, so its span covers only the
            // time left.
            room.UpgradeTimer = new TimeObject(TimeManager.Now, TimeManager.UnixTimeStampToDateTime(UpgradeEnd.Value));
            room.IsBeingUpgraded = true;
        }
        return room;
    }
}
