using UnityEngine;
using System.Collections.Generic;

public abstract class GridItem : IInfoObject
{
	public static long ItemIdGenerator = 1;
	public static Dictionary<ItemRotation, Vector2> RotationDirectionVectors = new Dictionary<ItemRotation, Vector2>()
	{
		{ItemRotation.UP, new Vector2(0, 1)},
		{ItemRotation.RIGHT, new Vector2(1, 0)},
		{ItemRotation.DOWN, new Vector2(0, -1)},
		{ItemRotation.LEFT, new Vector2(-1, 0)}
	};

	protected long itemId = -1;
	
	public IGridItemController GridItemController { get; set; }
	public IGridItemUIController GridItemUIController { get; set; }
	public GridCell CenterCell { get; set; }
	
	/// <summary>
	/// Self-explanatory
	/// </summary>
	public ItemRotation CurrentItemRotation = ItemRotation.LEFT;


	/// <summary>
	/// All cells this item is currently occupying
	/// </summary>
	protected List<GridCell> overlappingCells = new List<GridCell>();	
	
	public List<Person> PersonQueue = new List<Person>();

	private Vector3 position;

	/// <summary>
	/// Used to update this item's position in the model based on 
	/// position changes in the view. (For dragging/dropping items)
	/// </summary>
	public Vector3 Position
	{
		get { return position; }
		set
		{
			position = value;
			GridItemController.UpdateModelPosition(position);
		}
	}
	
	public long ItemId
	{
		get
		{
			if (itemId == -1)
				AssignId();
			return itemId;
		}
		set
		{
			if (itemId == value)
				return;
			ChangeItemId(value);
		}
	}

	public void AssignId()
	{
		itemId = ItemIdGenerator++;
	}
	
	public virtual void ChangeItemId(long newVal)
	{
		itemId = newVal;
	}
	
	/// <summary>
	/// The delta time step, set to detect time change to calculate positions based on delta physics
	/// </summary>
	public float UpdateDeltaTime = 0;
	
	public virtual void UpdateStep(float deltaTime)
	{
		UpdateDeltaTime = deltaTime;
	}
	
	/// <summary>
	/// Checks if the item is in a valid position
	/// </summary>
	protected bool positionValid = false;
	
	/// <summary>
	/// All cells currently overlapped by this item
	/// </summary>
	public List<GridCell> OverlappingCells
	{
		get
		{
			if (overlappingCells == null)
				OverlapCells();
			return overlappingCells;		
		}
		set { overlappingCells = value; }
	}

	/// <returns>Whether the position is valid</returns>
	public bool IsPositionValid()
	{
		return positionValid;
	}
	
	/// <summary>
	/// Associated cell in grid map
	/// </summary>
	private GridCell oldItemCell;
	public GridCell OldItemCell
	{
		get { return oldItemCell; }
		protected set { oldItemCell = value;}
	}
	
	/// <summary>
	/// Old item rotation is stored in case user wants to revert to the last state when the item was placed
	/// </summary>
	protected ItemRotation oldItemRotation;
	
	
	/// <summary>
	/// Whether the item is being relocated
	/// </summary>
	public bool IsBeingRelocated = false;
	
	public virtual void SetIsBeingRelocated(bool value)
	{
		IsBeingRelocated = value;
	}
	
	/// <summary>
	/// Moves an item into a new GridCell (used when previewing the placement of an item)
	/// Refreshes the cells it occupies and changes the item color to reflect the placement state
	/// </summary>
	/// <param name="cell"></param>
	public void MoveToCell(GridCell cell, bool forcePositionChange = true)
	{
		if (cell == null)
			return;
		
		if (!forcePositionChange && CenterCell == cell)
			return;
		
		SetItemPosition(cell);

        GridManager.Instance.CheckMapValidity(this);
		
		positionValid = positionValid && GridManager.Instance.IsMapValid;

		// Paint the item based on its placement state
		if (positionValid)
			PaintItem(ItemPlacementState.ValidPlacement);
		else
			PaintItem(ItemPlacementState.InvalidPlacement);
	}
	
	/// <summary>
	/// Sets the position of item and overlaps all cells going down and right starting from center,
	/// then checks if the overlapped cells are valid and sets this item accordingly
	/// </summary>
	/// <param name="cell"></param>
	public virtual void SetItemPosition(GridCell cell)
	{
		if (cell == null)
			return;
		Position = cell.Position;
		CenterCell = cell;
		// Overlap all cells this item is currently occupying
		OverlapCells();
	}

	/// <summary>
	/// Paints the grid item for its current placement state
	/// </summary>
	/// <param name="state"></param>
	public virtual void PaintItem(ItemPlacementState state)
	{
		GridItemController.PaintGridItem(state);
	}
	
	/// <summary>
	/// Overlaps all the cells that are occupied by this grid item and 
	/// updates the position valid flag based on the result
	/// </summary>
	protected virtual void OverlapCells()
	{
		// Centered only item? Mark this address as the center
		if (CenterCell == null)
			CenterCell = GridManager.Instance.SnapToGrid(this.Position);
		
		OverlappingCells = GetShapeOverlap(CenterCell);
		
		if (!CanFitOntoCell(CenterCell))
		{
			positionValid = false;
			return;
		}

		var invalidOverlappingCells = GetInvalidOverlappingCells();		
		positionValid = invalidOverlappingCells != null && invalidOverlappingCells.Count == 0;
	}
	
	/// <summary>
	/// Returns all cells in the overlap that are occupied
	/// </summary>
	/// <returns></returns>
	public List<GridCell> GetInvalidOverlappingCells()
	{
		if (overlappingCells == null)
			return null;
		return overlappingCells.FindAll(cell => !IsGridCellValid(cell));;
	}

	#region ABSTRACT METHODS
	
	/// <summary>
	/// Returns all cells this grid item would occupy (the overlap), given a center cell
	/// </summary>
	/// <param name="centerCell"></param>
	/// <returns></returns>
	public abstract List<GridCell> GetShapeOverlap(GridCell centerCell);

	public abstract bool CanFitOntoCell(GridCell cell);

	/// <summary>
	/// Returns whether this item can occupy this grid cell
	/// </summary>
	/// <param name="cell"></param>
	/// <returns></returns>
	public abstract bool IsGridCellValid(GridCell cell);

	public abstract bool CanBeMoved();

	public abstract bool CanRevertRelocation();

	/// <summary>
	/// Called when an item is deleted, clears all the cells identifying themselves as occupied by
	/// this grid item. Otherwise those cells would appear to be still occupied
	/// </summary>
	public abstract void ClearOverlappedCells();

	/// <summary>
	/// Gets called when a grid item is successfully moved to a new cell
	/// </summary>
	public abstract void ItemMoved();

	public abstract void ItemDeleted();
	
	public abstract string GetName();
	public abstract string GetShortDescription();
	public abstract string GetLongDescription();
    #endregion

    #region RELATIONSHIP METHODS
    /// <summary>
    /// Fixes the position of the item and paints it based on its empty state
    /// </summary>
    public virtual void FixPosition()
	{
		PaintItem(ItemPlacementState.Free);
		SetIsBeingRelocated(false);
		DisableDrag();
		ScatterPeople();
		SetLayer((int)LayerManager.GetClickableObjectsLayer());
	}
	
	public virtual void BeginRelocation()
	{		
		oldItemCell = CenterCell;
		oldItemRotation = CurrentItemRotation;
		
		SetIsBeingRelocated(true);
		EnableDrag();
		
		GridItemUIController.ToggleRangeImage(true);
	}
	
	public virtual void CancelRelocation()
	{
		CurrentItemRotation = oldItemRotation;
		
		SetIsBeingRelocated(false);
		MoveToCell(oldItemCell);
		FixPosition();
		
		GridManager.Instance.CheckMapValidity(this);
	}
	
	public bool HasBeenMoved()
	{
		if (oldItemCell == null)
			return false;
		return (CenterCell != null && 
		        (!CenterCell.Equals(oldItemCell) || 
		 	    oldItemRotation != CurrentItemRotation));
	}
	
	public virtual void RemoveItem()
	{
		// Reset cell values
		PaintItem(ItemPlacementState.Free);
		ClearOverlappedCells();
	}
	
	#endregion
	
	
	public void ScatterPeople()
	{
		PersonManager.ScatterPatientsAroundGridItem(this);
		StaffManager.Instance.ScatterPatientsAroundGridItem(this);
	}
	
	/// <summary>
	/// Gets the adjacent cell to this item's center cell in the direction specified by the rotation
	/// Returns null if no cell can be found in that direction
	/// </summary>
	/// <returns>The grid cell in direction for rotation.</returns>
	/// <param name="rotation">Rotation.</param>
	public virtual GridCell GetGridCellInDirectionForRotation(ItemRotation rotation)
	{
		Vector2 dir = RotationDirectionVectors[rotation];
		return GridManager.Instance.GetGridCell(
			(int)(CenterCell.GridX + dir.x), 
			(int)(CenterCell.GridY + dir.y));
	}

	/// <summary>
	/// Finds the closest valid cell to the given point. Checks the current block first
	/// and then the rest of the map if nothing is found in the first block.
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	public GridCell GetNearestValidCell(Vector3 position)
	{
		GridCell nearestCell = null;
		GridCell cell = null;
		float smallestDist = float.MaxValue;
		float sqrDist;

		var block = BlockManager.Instance.SnapToBlock(position);
		if (block != null)
		{
			for (int i = 0; i < block.Cells.Count; i++)
			{
				cell = block.Cells[i];
				if (cell == null)
					continue;
				sqrDist = (cell.Position - position).sqrMagnitude;
				if (sqrDist < smallestDist && CanFitOntoCell(cell))
				{
					nearestCell = cell;
					smallestDist = sqrDist;
				}
			}

			if (nearestCell != null)
				return nearestCell;
		}

		// Cell not found yet, check the entire map
		for (int i = 0; i < GridManager.Instance.TotalGridWidth; i++)
		for (int j = 0; j < GridManager.Instance.TotalGridHeight; j++)
		{
			cell = GridManager.Instance.GetGridCell(i, j);
			if (cell == null)
				continue;
			sqrDist = (cell.Position - position).sqrMagnitude;
			if (sqrDist < smallestDist && CanFitOntoCell(cell))
			{
				nearestCell = cell;
				smallestDist = sqrDist;
			}
		}

		return nearestCell;
	}

	/// <summary>
	/// Displays an unreachable image if the item is unreachable, otherwise turn it off
	/// </summary>
	/// <param name="reachable"></param>
	public virtual void MarkAsUnreachable(bool reachable)
	{
		GridItemUIController.ToggleUnreachableImage(!reachable);
	}

	#region UPGRADE
	private int level = 0;
	public int Level
	{
		get { return level; }
		set
		{
			level = value;
		}
	}

	/// <summary>
	/// Upgrades this item by one level
	/// 
	/// ALL GRID ITEM UPGRADES SHOULD BE INVOKED THROUGH THIS METHOD, THIS 
	/// METHOD VERIFIES THAT THE ITEM CAN BE UPGRADED AND PROCESSES THE CURRENCY
	/// TRANSACTION FOR THE COST OF THE UPGRADE
	/// </summary>
	/// <param name="payCosts">Whether the upgrade should charge the player the cost of the upgrade</param>
	/// <returns>Whether the upgrade succeeded.</returns>
	public virtual bool Upgrade(bool payCosts = true)
	{
		if (!CanBeUpgraded())
			return false;
		
		if (payCosts && !PlayerProfile.CurrentPlayer.Pay(GetUpgradeCost(), Currency.Regular))
			return false;
		
		UpgradeItemOneLevel();
		
		return true;
	}
	
	/// <summary>
	/// Should always find the next level and apply its upgrades and the cost of that upgrade
	/// </summary>
	public virtual void UpgradeItemOneLevel()
	{
		SetLevel(Level+1);
	}

	/// <summary>
	/// Sets this item's level to the new value, and applies any stats associated with that level upgrade
	/// </summary>
	/// <param name="level"></param>
	public virtual void SetLevel(int level)
	{
		Level = level;
	}
	
	
	public virtual bool CanBeUpgraded()
	{
		if (IsMaxLevel())
			return false;
		
		return true;
	}

	public virtual bool IsMaxLevel()
	{
		return true;
	}
	
	/// <summary>
	/// Gets the cost to upgrade this item
	/// </summary>
	/// <returns>The upgrade cost.</returns>
	public virtual int GetUpgradeCost()
	{
		return int.MaxValue;
	}
	#endregion

	#region Person Queue methods
	/// <summary>
	/// Inserts the person into this item's queue.  If position is not set, it is attempted
	/// to insert at the end of the queue
	/// </summary>
	/// <param name="person"></param>
	public virtual void EnqueuePerson(Person person, int position = -1)
	{
		if (!CanEnqueuePerson(person))
			return; 
		
		// No queue position specified, stick at end of queue
		if (position >= 0 && position <= PersonQueue.Count)
			PersonQueue.Insert(position, person);
		else
			PersonQueue.Add(person);

	}
	
	public virtual bool DequeuePerson(Person person)
	{
		return PersonQueue.Remove(person);
	}

	public virtual bool CanEnqueuePerson(Person person)
	{
		if (person == null)
			return false;
		return !PersonQueue.Contains(person);
	}
	
	public virtual bool HasQueueRoom()
	{
		return true;
	}
	
	public virtual bool ShouldHandleQueue()
	{
		if (IsBeingRelocated)
			return false;
		
		if (PersonQueue.Count == 0) 
			return false;
		
		return true;
	}

	/// <summary>
	/// Returns the person's index in the queue, or -1 if the person is not in the queue
	/// </summary>
	/// <param name="person"></param>
	/// <returns></returns>
	public int GetPersonQueuePosition(Person person)
	{
		if (PersonQueue == null || PersonQueue.Count == 0)
			return -1;
		for (int i = 0; i < PersonQueue.Count; i++)
		{
			if (PersonQueue[i] == person)
				return i;
		}

		return -1;
	}
	
	/// <summary>
	/// Finds the two patients in the queue and swaps their positions
	/// </summary>
	/// <param name="p1"></param>
	/// <param name="p2"></param>
	public void SwapPeopleInQueue(Person p1, Person p2)
	{
		int pos2 = GetPersonQueuePosition(p2);
		if (pos2 < 0)
			return;
		
		int pos = Mathf.Clamp(pos2,0,HossimSettings.RoomQueueLimit);
		DequeuePerson(p1);
		EnqueuePerson(p1, pos);
	}
	#endregion

	#region Money storage methods
	private int storedMoney = 0;
	public int StoredMoney
	{
		get { return storedMoney; }
		set
		{
			storedMoney = value;
			storedMoney = Mathf.Clamp(storedMoney, 0, GetMaxStoredMoney());
		}
	}
	
	/// <summary>
	/// Checks if the item can collect the money currently stored not considering
	/// the maximum amount that the room can hold(assuming we are under it)
	/// </summary>
	/// <returns></returns>
	public virtual bool CanCollectMoney()
	{
		if (GameStateManager.IsVisitingHospital)
			return false;
		
		return StoredMoney > 0;
	}

	public virtual bool ShouldDisplayMoneyNotification()
	{
		return CanCollectMoney();
	}
	
	//returns the max amount we can store on this item based on its type and level.
	public virtual int GetMaxStoredMoney()
	{
		return 0;
	}

	/// <summary>
	/// Collect any stored money on this grid item, creates VFX and animations appropriately
	/// </summary>
	public virtual void CollectMoney()
	{
		if (CanCollectMoney())
		{
			int moneyReceived = StoredMoney;
			
			PlayerProfile.CurrentPlayer.ReceiveMoney(moneyReceived);

			StoredMoney = 0;

			Vector3 wheelPosition = GridItemUIController.GetClaimMoneyMarkerPosition();
			VFXManager.Instance.CreateClaimParticles(wheelPosition, ClaimVFXType.Coin, moneyReceived);

			float uiTime = 2f;
			float moveTime = 1.5f;
			VFXManager.Instance.CreateWorldTextParticles(Position + new Vector3(0.8f, 1.5f, 0.8f), 
				WorldVFXType.WorldMoneyStringUp, moneyReceived, 0, uiTime, moveTime);

			AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.CoinCollected);
		}
	}
    #endregion

    #region INTERACTION

    public void EnableDrag()
    {
        SetLayer((int)LayerManager.GetDraggableObjectsLayer());
    }

    public void DisableDrag()
    {
        SetLayer((int)LayerManager.GetClickableObjectsLayer());
    }

    public virtual void SetLayer(int layer, bool force = false)
    {
        if (GameStateManager.IsVisitingHospital)
        {
            GridItemController.SetColliderLayer((int)LayerManager.GetInactiveObjectsLayer());
            return;
        }
        GridItemController.SetColliderLayer(layer);
    }

    public abstract string GetDebugDesc();

    public GridItem	GetGridItem()               { return this; }
    public Person	GetPerson()                	{ return null; }
    public string	GetShortName()				{ return GetName(); }
    public virtual Vector3	GetPosition()			{ return Position; }

    public virtual bool DetailsSelected()
    {
        EnableDrag();
        GridItemController.HighlightObjectSelection();
        GridItemUIController.ToggleRangeImage(true);
        return true;
    }

    public virtual void DetailsDeselected()
    {
        GridItemUIController.ToggleRangeImage(false);
        DisableDrag();
    }

    public override string ToString()
    {
        return GetDebugDesc();
    }

    #endregion
}
