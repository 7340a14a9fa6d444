using UnityEngine;

/// <summary>
/// This class serves as a wrapper of a warehouse storage slot.
/// </summary>
public class WarehouseStorageSlot
{
	/// <summary>
	/// The type of item the slot has.
	/// </summary>
	public WarehouseItemType ItemType;

	/// <summary>
	/// The amount of the items the slot has.
	/// </summary>
	public int Count;

	public WarehouseStorageSlot()
	{ }

	public bool IsEmpty
	{
		get
        {
			return Count == 0;
		}
	}

	public int GetRemainingCapacity()
    {
		return GetMaxStack() - Count;
	}

	public int GetMaxStack()
	{
		if (ItemType == WarehouseItemType.NONE)
			return 0;
		
		return WarehouseItemDefinition.GetItemMaxStack(ItemType);
	}

	/// <summary>
	/// This method initializes the item type and set the amount to zero.
	/// </summary>
	public void Init(WarehouseItemType itemType)
	{
		ItemType = itemType;
		Count = 0;
	}

	/// <summary>
	/// Remove Items from the storage.
	/// </summary>
	/// <returns> Amount of items removed.</returns>
	public int RemoveItem(int count)
	{
		if (Count == 0)
			return 0;

		return UpdateCount(-count);
	}

	/// <summary>
	/// Adds Items to the storage.
	/// </summary>
	/// <returns> Amount of items added.</returns>
	public int AddItem(int count = 1)
	{
		if (Count >= GetMaxStack())
			return 0;

		return UpdateCount(count);
    }

	/// <summary>
	/// Updates a count of the slot with a delta value. Updates type if required.
	/// </summary>
	/// <param name="delta"> Delta ammount. Negative - remove Items, Positive - add Items</param>
	/// <returns>int - Number of items removed or added.</returns>
	private int UpdateCount(int delta)
	{
		int prevCount = Count;

		Count += delta;
		Count = Mathf.Clamp(Count, 0, GetMaxStack());

		int result = Mathf.Abs(prevCount - Count);

		if (IsEmpty)
			ItemType = WarehouseItemType.NONE;

		return result;
	}

	public void Clear()
	{
		Count = 0;
		ItemType = WarehouseItemType.NONE;
	}
}
