/*
 * Holds a room's type, level and equipment in a JSON-serializable form, wrapping each
 * WarehouseItemType in an EquipmentContainer on construction and unwrapping them back, in the same
 * order, through GetStoredEquipmentItems.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class StoredRoomContainer : DataContainer
{
	[JsonProperty("type")]
	public RoomType	RoomType;

	[JsonProperty("level")]
	public int		Level;
	
	[JsonProperty("stored_equipment", NullValueHandling = NullValueHandling.Ignore)]
	public List<EquipmentContainer>	StoredEquipment;

	public StoredRoomContainer(RoomType type, int level, List<WarehouseItemType> equipment)
	{
		this.RoomType = type;
		this.Level = level;

		// Always created here, so a null equipment argument yields an empty list rather than null.
		StoredEquipment = new List<EquipmentContainer>();
		if(equipment != null)
		{
			for(int i = 0; i < equipment.Count; i++)
				StoredEquipment.Add(new EquipmentContainer(equipment[i]));
		}
	}

	public List<WarehouseItemType>	GetStoredEquipmentItems()
	{
		List<WarehouseItemType> storedEquipment = new List<WarehouseItemType>();
		for(int i = 0; i < StoredEquipment.Count; i++)
			storedEquipment.Add(StoredEquipment[i].ItemType);
		return storedEquipment;
	}
}
