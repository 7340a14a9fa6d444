/*
 * Models one placeable hospital object on the grid, configured by Init from PropDefinition tables
 * for its type and model variation. Placement checks (OverlapCells, CanFitOntoCell,
 * IsGridCellValid) decide where it may stand; FixPosition stamps the overlapped cells, applies
 * walk and beauty modifiers and registers with PropManager, and RemoveItem undoes those steps.
 * BeginRelocation saves shape and interaction offset so CancelRelocation can restore them after
 * rotations during a move. Each UpdateStep serves the head of the person queue, checks the
 * interaction timer and, for bins, refreshes fill and reachability state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//prop class
//holds all the info for a prop, such as whether a prop is walkable or whether a prop is interactable,
//who can interact with the prop etc.
public class Prop : GridItem
{
    //which type of prop this is
    public PropType PropType;

    /// <summary>
    /// Passed with PropType to the PropDefinition lookups for modifiers, price and currency;
    /// rotatability and beauty range are looked up by type alone.
    /// </summary>
    public int ModelVariation;

    // The owner room id for the prop
    public long OwningRoomId = -1;

    //prop modifiers
    public int UseCost;
    /// <summary>
    /// The three walk modifiers are added to every cell within the type's beauty range by
    /// UpdateCellModifiers and subtracted again on removal; GlobalBeauty goes to the hospital-wide
    /// total instead.
    /// </summary>
    public int HappinessWalkModifier;
    public int HealthLossWalkModifier;
    public int GlobalBeauty;
    public int FilthWalkModifier;
    /// <summary>
    /// Upper bound for StoredFilth; it is assigned in Init before StoredFilth is reset, so the
    /// clamp in that setter uses the new capacity.
    /// </summary>
    public int FilthCapacity;

    //properties
    #region properties

    //whether or not a prop is walkable or not
    public bool IsWalkable { get { return isWalkable; } set { isWalkable = value; } }
    //whether this prop is interactable
    public bool IsInteractable { get { return isInteractable; } set { isInteractable = value; } }

    /// <summary>
    /// Read from the definition on every call; RotateOnce and SetRotation do not consult it
    /// themselves.
    /// </summary>
    public bool IsRotatable { get { return PropDefinition.GetIsPropRotatable(PropType); } }

    /// <summary>
    /// Turning the flag on moves the collider to the inactive layer at once, and SetLayer then
    /// refuses any other layer unless forced; turning it off does not change the layer.
    /// </summary>
    public bool DeveloperOnly { get { return developerOnly; } set { developerOnly = value; if (developerOnly) { SetLayer((int)LayerManager.GetInactiveObjectsLayer()); } } }

    public bool IsRoomOwned { get { return OwningRoomId != -1; } }

    public bool IsBench { get { return PropType == global::PropType.WaitingBench; } }
    public bool IsVendingMachine { get { return PropType == global::PropType.VendingMachine; } }
    public bool IsBin { get { return PropType == global::PropType.Bin; } }

    private IPropUIController propUIController;
    /// <summary>
    /// Assigning a controller calls its Init with this prop, so assignment is what binds the
    /// controller; assigning null only clears the field.
    /// </summary>
    public IPropUIController PropUIController
    {
        get { return propUIController; }
        set { 
            propUIController = value; 
            if(propUIController!=null)
            {
                propUIController.Init(this);
            }
        }
    }

    private IPropController propController;
    /// <summary>
    /// Same binding rule as PropUIController: a non-null controller is initialised with this prop
    /// when assigned.
    /// </summary>
    public IPropController PropController
    {
        get { return propController; }
        set
        {
            propController = value;
            if (propController != null)
            {
                propController.Init(this);
            }
        }
    }

    #endregion properties


    /// <summary>
    /// Cells keep their own copy of the id, and ClearOverlappedCells only frees cells whose PropId
    /// matches ItemId, so each overlapped cell is rewritten here to keep that match.
    /// </summary>
    public override void ChangeItemId(long newVal)
    {
        base.ChangeItemId(newVal);
        if (overlappingCells != null)
        {
            for (int i = 0; i < overlappingCells.Count; i++)
            {
                overlappingCells[i].PropId = newVal;
            }
        }
    }

    /// <summary>
    /// Returns early unless HasBeenMoved reports a real move; otherwise the interacting person and
    /// each queued person are told their target prop moved.
    /// </summary>
    public override void ItemMoved()
    {
        if (!HasBeenMoved())
        {
            return;
        }

        if (InteractingPerson != null)
        {
            InteractingPerson.CurrentPropMoved();
        }
        if(PersonQueue != null)
        {
            for (int i = 0; i < PersonQueue.Count; i++)
            {
                Person person = PersonQueue[i];
                if (person != null)
                {
                    person.CurrentPropMoved();
                }
            }
        }
    }
    /// <summary>
    /// Notifies the interacting person and every queued person that the prop is gone, then empties
    /// the queue.
    /// </summary>
    public override void ItemDeleted()
    {
        if (InteractingPerson != null)
        {
            InteractingPerson.CurrentPropRemoved();
        }
        if (PersonQueue != null)
        {
            for (int i = 0; i < PersonQueue.Count; i++)
            {
                Person person = PersonQueue[i];
                if (person != null)
                {
                    person.CurrentPropRemoved();
                }
            }
        }
        PersonQueue.Clear();
    }

    #region Init prop

    //public
    //init item
    public virtual void Init(PropType propType, int modelVariation = 0)
    {
        // Reads every static property from PropDefinition and resets runtime state (free to
        // interact, no money, no filth, level 0).
        PropType = propType;
        propName = PropDefinition.GetPropName(propType);
        description = PropDefinition.GetPropDescription(propType);
        Shape = PropDefinition.GetPropShape(propType);
        interactionOffset = PropDefinition.GetPropInteractionPosition(propType);
        IsWalkable = PropDefinition.GetIsPropWalkable(propType);
        IsInteractable = PropDefinition.GetIsPropInteractable(propType);

        //prop setup starts
        FreeToInteract = true;
        StoredMoney = 0;

        //prop modifiers
        UseCost = PropDefinition.GetPropUseCost(PropType, modelVariation);
        HappinessWalkModifier = PropDefinition.GetPropHappinessWalkModifier(PropType, modelVariation);
        HealthLossWalkModifier = PropDefinition.GetPropHealthLossWalkModifier(PropType, modelVariation);
        GlobalBeauty = PropDefinition.GetPropGlobalBeautyValue(PropType, modelVariation);
        FilthWalkModifier = PropDefinition.GetPropFilthWalkModifier(PropType, modelVariation);
        FilthCapacity = PropDefinition.GetPropFilthCapacity(PropType, modelVariation);

        StoredFilth = 0;

        // Cleared so a later RemoveItem does not subtract modifiers that FixPosition never added.
        shouldRemoveCellModifiers = false;

        Level = 0;

        ModelVariation = modelVariation;
    }

    public override void SetLayer(int layer, bool force = false)
    {
        // A developer-only prop keeps the inactive layer: requests for any other layer are ignored
        // unless force is set.
        if (DeveloperOnly && !force && layer != (int)LayerManager.GetInactiveObjectsLayer())
        {
            return;
        }
        
        // While visiting a hospital every prop's collider is put on the inactive layer whatever
        // layer was requested.
        if (GameStateManager.IsVisitingHospital)
        {
            GridItemController.SetColliderLayer((int)LayerManager.GetInactiveObjectsLayer());
            return;
        }

        if (GridItemController != null)
        {
            GridItemController.SetColliderLayer(layer);
        }
    }

    #endregion Init prop

    /// <summary>
    /// A bin's use empties it; a positive use cost is added to StoredMoney, which CollectMoney
    /// later pays out.
    /// </summary>
    public void PropUsed()
    {
        if (IsBin)
        {
            EmptyBin();
        }
        if (UseCost > 0)
        {
            StoredMoney += UseCost;
        }
    }

    /// <summary>
    /// Price times a per-currency factor, truncated by the int cast; e.g. price 150 with factor 0.1
    /// gives 15.0, so 15, and price 15 gives 1.5, so 1.
    /// </summary>
    public int GetPlacementExpReward()
    {
        int propPrice = PropDefinition.GetPropPrice(PropType, ModelVariation);
        Currency propCurrency = PropDefinition.GetPropCurrency(PropType, ModelVariation);
        float factor = propCurrency == Currency.RegularMoney ? HossimSettings.RegularPropExpReward : HossimSettings.PremiumPropExpReward;
        int expReward = (int)(propPrice * factor);
        return expReward;
    }

    //set the level of the entity
    public override void SetLevel(int level)
    {
        //call the base function
        base.SetLevel(level);

        PropController.PropUpgraded();     
    }

    #region Max stored money

    //Override max stored money for props
    public override int GetMaxStoredMoney()
    {
        // Props use one shared ceiling from settings instead of a per-type limit.
        return HossimSettings.MaxPropMoney;
    }

    public override bool CanCollectMoney()
    {
        // Money below the display threshold stays stored and cannot be collected yet.
        return StoredMoney >= HossimSettings.PropMoneyDisplayThreshold;
    }

	#endregion

	/// <summary>
	/// The currency of the prop's price chooses which balance receives the refund and which UI
	/// notification is shown.
	/// </summary>
	public void Refund()
	{
        int refundAmount = GetRefundAmount();
        Currency refundCurrency = PropDefinition.GetPropCurrency(PropType, ModelVariation);

        if (refundCurrency == Currency.RegularMoney)
        {
            PlayerProfile.CurrentPlayer.ReceiveMoney(refundAmount);
            UIController.Instance.PlayerReceivedMoney(refundAmount);
        }
        else
        {
            PlayerProfile.CurrentPlayer.ReceivePremiumMoney(refundAmount);
            UIController.Instance.PlayerReceivedPremiumMoney(refundAmount);
        }
    }
    public int GetRefundAmount()
    {
        int propPrice = PropDefinition.GetPropPrice(PropType, ModelVariation);
        // E.g. refund factor 0.5 and price 250 give 125; fractions are truncated.
        int refundAmount = (int)(HossimSettings.PropRefundFactor * propPrice);
        return refundAmount;
    }

    #region Private members

    /// <summary>
    /// Offsets of the occupied cells relative to the center cell; RotateItem replaces the whole
    /// list on each quarter turn.
    /// </summary>
    public List<Vector2> Shape { get { return shape; } set { shape = value; } }

    /// <summary>
    /// Null for non-interactable props and for bins, which use GetBinInteractionCell instead;
    /// otherwise computed lazily from the center cell and cached until RemoveItem clears it.
    /// </summary>
    public GridCell CurrentInteractionCell
    {
        get
        {
            if(!IsInteractable || IsBin)
            {
                return null;
            }
            if (currentInteractionCell == null)
            {
                UpdateInteractionCell();
            }
            return currentInteractionCell;
        }

        set { currentInteractionCell = value; }
    }

    private void UpdateInteractionCell()
    {
        // Offset components are truncated to int; e.g. center (10,4) with offset (0,-1) gives cell
        // (10,3). A null result makes OverlapCells reject the placement for non-bin interactables.
        currentInteractionCell = GridManager.Instance.GetGridCell(CenterCell.GridX + (int)interactionOffset.x, CenterCell.GridY + (int)interactionOffset.y);
    }

    #endregion privates

    #region Misc

    /// <summary>
    /// Computes the overlap if missing, applies modifiers (which arms their later removal), marks
    /// every overlapped cell with this prop, refreshes the model, registers with PropManager and
    /// counts bench placements before the base placement logic.
    /// </summary>
    public override void FixPosition()
    {
        if (OverlappingCells == null)
        {
            OverlapCells();
        }
        UpdateCellModifiers(false);
        for (int i = 0; i < OverlappingCells.Count; i++)
        {
            OverlappingCells[i].PropId = ItemId;
            OverlappingCells[i].PlacedProp = this;
        }

        PropController.UpdateModelRenderer();
        PropManager.AddProp(this);


        if (PropType == global::PropType.WaitingBench)
        {
            AchievementsManager.Instance.AddProgress(AchievementType.PlaceBenches);
        }

        base.FixPosition();
    }

    //finish prop placement
    public void FinishPropPlacement()
    {
        // Grants the experience from GetPlacementExpReward and shows star and floating-text
        // effects sized by that amount.
        int expReward = GetPlacementExpReward();
        PlayerProfile.CurrentPlayer.ReceiveExp(expReward);

        VFXManager.Instance.CreateClaimParticles(Position, ClaimVFXType.Star, expReward);
        VFXManager.Instance.CreateWorldTextParticles(Position, WorldVFXType.WorldExpStringUp, expReward);
    }

    /// <summary>
    /// Cells falling off the grid are dropped, so the result can be shorter than Shape;
    /// CanFitOntoCell uses that difference to reject edge placements. A null center gives an empty
    /// list.
    /// </summary>
    public override List<GridCell> GetShapeOverlap(GridCell centerCell)
    {
        List<GridCell> result = new List<GridCell>();
        if (centerCell == null)
        {
            return result;
        }
        for (int i = 0; i < Shape.Count; i++)
        {
            Vector2 currentShape = Shape[i];
            int currentGridX = centerCell.GridX + (int)currentShape.x;
            int currentGridY = centerCell.GridY + (int)currentShape.y;
            GridCell occupyingCell = GridManager.Instance.GetGridCell(currentGridX, currentGridY);
            if (occupyingCell != null)
            {
                result.Add(occupyingCell);
            }
        }
        return result;
    }

    //overlap cells
    protected override void OverlapCells()
    {
        base.OverlapCells();

        // Recomputed before the validity check so the cached cell follows the new position even
        // when placement is invalid.
        UpdateInteractionCell();

        if (!positionValid)
        {
            return;
        }

        //check if interactable, and if so, if we can find a valid interaction tile too
        if (IsInteractable)
        {
            //bin doesn't use this information for placement
            if (IsBin)
            {
                // Bins do not need an interaction cell to be placed, so their validity is forced
                // to true here.
                positionValid = true;
            }
            else
            {
                // A non-bin interactable is only valid where its interaction cell exists on the
                // grid.
                positionValid = CurrentInteractionCell != null;
            }
        }
    }

    public override void PaintItem(ItemPlacementState state)
    {
        base.PaintItem(state);
    }

    //relocate item
    public override void BeginRelocation()
    {
        base.BeginRelocation();

        //save for reverting back if move fails;
        oldInteractionOffset = interactionOffset;
        // A separate list keeps the saved offsets apart from Shape, which rotation replaces during
        // the move.
        oldShape = new List<Vector2>();
        for (int i = 0; i < Shape.Count; i++)
        {
            oldShape.Add(new Vector2(Shape[i].x, Shape[i].y));
        }

        // Removing first frees the cells and withdraws modifiers, so the old spot does not block
        // or distort the new placement checks.
        RemoveItem();

        //Re-overlap cells as far as we know about the cell the prop we begin to relocate was on.
        //If remove is called, this call does nothing, but if remove fails, this will reset the overlapping cells to tell the cell there is a prop on it
        OverlapCells();
        PaintItem(ItemPlacementState.ValidPlacement);
    }

    public override void CancelRelocation()
    {
        base.CancelRelocation();

        //if item wasn't placed, go back to its old shape in case it was maniuplated
        Shape = oldShape;
        // Restores the pre-move shape and offset and re-applies the model rotation; nulling
        // oldShape afterwards makes CanRevertRelocation report false until the next relocation.
        interactionOffset = oldInteractionOffset;
        PropController.SetModelRotation();

        oldShape = null;
    }

    //check if a prop is relocatable
    public override bool CanRevertRelocation()
    {
        return oldShape != null;
    }

    //remove a prop
    public override void RemoveItem()
    {
        //call the base function
        base.RemoveItem();

        // Drops the cached interaction cell so the getter recalculates it from the next position.
        currentInteractionCell = null;

        //Remove cell modifiers
        UpdateCellModifiers(true);

        PropManager.RemoveProp(this);
    }

    public override void ClearOverlappedCells()
    {
        // Only cells still stamped with this prop's id are freed, so a cell already taken by
        // another prop is left alone; the list is cleared in every case.
        if (overlappingCells != null)
        {
            for (int i = 0; i < overlappingCells.Count; i++)
            {
                if (overlappingCells[i].PropId != ItemId)
                {
                    continue;
                }
                overlappingCells[i].FreeFromProp();
            }
            overlappingCells.Clear();
        }

    }

    //Check if this prop can be placed on the given cell and its overlap
    public override bool CanFitOntoCell(GridCell cell)
    {
        // Fits only when every shape offset lands on an existing cell and none is outside; e.g. a
        // three-cell shape with one offset off the grid yields two cells and is rejected.
        if (cell == null)
        {
            return false;
        }
        List<GridCell> overlapCells = GetShapeOverlap(cell);
        if (overlapCells == null)
        {
            return false;
        }
        bool hasOutsideOverlap = overlapCells.FindAll(delegate (GridCell overlapCell) { return overlapCell.IsOutside; }).Count > 0;

        return overlapCells.Count == Shape.Count && !hasOutsideOverlap;
    }

    /// <summary>
    /// Developer-only and room-owned props are fixed in place; every other prop may be moved.
    /// </summary>
    public override bool CanBeMoved()
    {
        if (DeveloperOnly)
        {
            return false;
        }
        if (IsRoomOwned)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Developer-only props accept any existing cell; others need a prop-available cell in the same
    /// owning room as the prop.
    /// </summary>
    public override bool IsGridCellValid(GridCell cell)
    {
        if (cell == null)
        {
            return false;
        }
        if (DeveloperOnly)
        {
            return true;
        }

        return cell.IsPropAvailable && cell.OwningRoomId == OwningRoomId;
    }

    public bool CanBeRemoved()
    {
        return !IsRoomOwned;
    }

    //rotate prop
    public void RotateOnce()
    {
        // Clears the placement paint, advances the rotation enum one step, turns shape and offset
        // a quarter turn, then re-runs placement on the same center cell so the new footprint is
        // checked.
        PaintItem(ItemPlacementState.Free);
        //cycle to next
        CurrentItemRotation = EnumUtil.Next(CurrentItemRotation);

        //rotate item once
        RotateItem(1);

        MoveToCell(CenterCell, true);
    }

    //set prop rotation
    public void SetRotation(ItemRotation rotation)
    {
        // Turns are counted as index difference, wrapped when negative; e.g. with four rotations,
        // current index 3 and target 1 give -2, so 4 - 2 = 2 turns (3 to 0 to 1). Equal indices
        // return with nothing changed.
        ItemRotation[] rotValues = (ItemRotation[])EnumUtil.GetValues<ItemRotation>();
        int currentIndex = Array.IndexOf(rotValues, CurrentItemRotation);
        int targetIndex = Array.IndexOf(rotValues, rotation);

        int timesToRotate = targetIndex - currentIndex;
        if (timesToRotate == 0)
        {
            return;
        }
        if (timesToRotate < 0)
        {
            timesToRotate = rotValues.Length + timesToRotate;
        }

        CurrentItemRotation = rotValues[targetIndex % rotValues.Length];
        RotateItem(timesToRotate);
    }

    //rotate prop
    private void RotateItem(int timesToRotate)
    {
        // Each turn rotates the collider 90 degrees about Y and maps every offset (x, y) to (y,
        // -x), e.g. (1,0) to (0,-1) to (-1,0) to (0,1) and back after four turns; the interaction
        // offset follows the same mapping.
        if(timesToRotate <= 0)
        {
            return;
        }
        for (int i = 0; i < timesToRotate; i++)
        {
            //rotate collider
            GridItemController.RotateCollider(new Vector3(0, 90f, 0));
            List<Vector2> newShape = new List<Vector2>();
            for (int j = 0; j < Shape.Count; j++)
            {
                Vector2 shape = Shape[j];
                Vector2 rotatedShape = new Vector2(shape.y, -shape.x);
                newShape.Add(rotatedShape);
            }

            //rotate offset
            interactionOffset = new Vector2(interactionOffset.y, -interactionOffset.x);
            Shape = newShape;            
        }
        // The model rotation is applied once after all turns.
        PropController.SetModelRotation();
    }

    #endregion misc

    //Public
    #region PublicMethods

    #region Prop Modifiers

    public void UpdateCellModifiers(bool removed)
    {
        // The flag pairs removal with an earlier application: removal runs only if modifiers were
        // applied, and it disarms the flag, so a second removal in a row changes nothing.
        if(removed && !shouldRemoveCellModifiers)
        {
            return;
        }
        if (removed)
        {
            shouldRemoveCellModifiers = false;
        }
        else
        {
            shouldRemoveCellModifiers = true;
        }
         

        //Update general beauty
        int beautyModifier = removed ? -GlobalBeauty : GlobalBeauty;
        // Beauty is applied before the early return below, so props without walk modifiers still
        // count toward hospital beauty.
        AestheticsNeedManager.Instance.UpdateHospitalBeauty(beautyModifier);

        //If no modifiers, this function does not need to do anything
        if (HappinessWalkModifier == 0 && HealthLossWalkModifier == 0 && FilthWalkModifier == 0)
        {
            // Because the loop comes after this return, a bin registers with cells in range only
            // if at least one walk modifier is non-zero.
            return;
        }

        //Get cells in range & change modifiers
        int maxRange = PropDefinition.GetPropBeautyRange(PropType);
        List<GridCell> cells = GridManager.Instance.GetCellsInRange(CenterCell, maxRange);

        // Removal negates each value; e.g. a happiness modifier of 5 adds 5 to each cell in range
        // on placement and subtracts 5 on removal.
        int happinessModifier = removed ? -HappinessWalkModifier : HappinessWalkModifier;
        int healthModifier = removed ? -HealthLossWalkModifier : HealthLossWalkModifier;
        int filthModifier = removed ? -FilthWalkModifier : FilthWalkModifier;

        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i] != null)
            {
                cells[i].IncreaseHappinessModifier(happinessModifier);
                cells[i].IncreaseHealthLossModifier(healthModifier);
                cells[i].IncreaseFilthModifier(filthModifier);
                if (PropType == global::PropType.Bin)
                {
                    if (removed)
                    {
                        cells[i].RemoveBinInRange(this);
                    }
                    else
                    {
                        cells[i].AddBinInRange(this);
                    }
                }
            }
        }
    }

    #endregion Prop Modifiers

    #region Bin data

    public int StoredFilth
    {
        get
        {
            return storedFilth;
        }
        // Clamped to 0..FilthCapacity, e.g. capacity 10: 14 becomes 10 and -3 becomes 0. Every
        // assignment that leaves it at least half full notifies FilthManager, including repeated
        // ones.
        set
        {
            storedFilth = value;
            storedFilth = Mathf.Clamp(storedFilth, 0, FilthCapacity);
            if (ShouldBeEmptied())
            {
                FilthManager.BinBecameFilthy(this);
            }
        }
    }

    public bool CanBeEmptied()
    {
        // A bin with no reachable neighbour cannot be emptied however full it is.
        if(GetBinInteractionCell() == null)
        {
            return false;
        }

        return ShouldBeEmptied();
    }

    //says if the bin it full enough to desire emptying
    public bool ShouldBeEmptied()
    {
        // Empty bins and zero or negative capacity never need emptying; the half uses integer
        // division, so capacity 5 needs only 2 filth.
        if (StoredFilth <= 0 || FilthCapacity <= 0)
        {
            return false;
        }
        return StoredFilth >= FilthCapacity / 2;
    }

    public float DisplayNotificationFilthAmount()
    {
        return (float)StoredFilth / (float)FilthCapacity;
    }

    public bool IsFull()
    {
        return StoredFilth >= FilthCapacity;
    }

    //0 - Regular || 1 - Filled Up || 2 - Completely Full
    public int GetBinState()
    {
        if (!ShouldBeEmptied())
        {
            return 0;
        }
        if (StoredFilth < FilthCapacity)
        {
            return 1;
        }
        return 2;
    }

    //empty bin
    public int EmptySpace()
    {
        return FilthCapacity - StoredFilth;
    }
    /// <summary>
    /// Setting zero through the setter cannot trigger the filthy notification, then FilthManager is
    /// told the bin is clean.
    /// </summary>
    public void EmptyBin()
    {
        StoredFilth = 0;
        FilthManager.BinCleaned(this);
    }

    /// <summary>
    /// Runs every UpdateStep for bins. A bin counts as unreachable when no neighbour is reachable,
    /// except while it is being relocated; the state goes to the controller and UI, and the
    /// unreachable thought is added or removed to match.
    /// </summary>
    private void UpdateBinState()
    {
        int binState = GetBinState();

        bool isUnreachable = GetBinInteractionCell() == null;
        if(IsBeingRelocated)
        {
            isUnreachable = false;
        }

        if (PropController != null)
        {
            PropController.UpdateBinState(binState);
        }
        if(PropUIController!=null)
        {
            PropUIController.UpdateBinReachability(isUnreachable);
        }


        if (isUnreachable)
        {
            PatientThoughtManager.Instance.AddThought(CenterCell, ThoughtType.BinUnreachable, this);
        }
        else
        {
            PatientThoughtManager.Instance.RemoveThoughtsOfType(ThoughtType.BinUnreachable, null, this);
        }
    }

    //cleaning visual timer check
    public bool CleaningTimerActive()
    {
        // Counts as active only while a person is interacting and the timer exists and has not
        // finished.
        return (personInteractionTimer != null && !personInteractionTimer.HasFinished && !(null == InteractingPerson));
    }

    //elapsed time ratio of cleaning timer
    public float TimerElapsedRatio()
    {
        if (personInteractionTimer == null)
        {
            return 0;
        }

        return personInteractionTimer.TimeElapsedRatio;
    }

    /// <summary>
    /// Returns the first non-null, currently reachable neighbour of the center cell in the order
    /// the neighbour list gives, or null when none qualifies.
    /// </summary>
    public GridCell GetBinInteractionCell()
    {
        List<GridCell> neighbours = CenterCell.GetCellNeighbours(false);
        for (int i = 0; i < neighbours.Count; i++)
        {
            if(neighbours[i]!=null && neighbours[i].IsCurrentlyReachable)
            {
                return neighbours[i];
            }
        }

        return null;
    }

    #endregion Bin data

    #region Queue & Interaction

    /// <summary>
    /// Created on the first timed interaction and reinitialised on later ones;
    /// FinishPersonInteraction sets it back to null.
    /// </summary>
    protected TimeObject personInteractionTimer;
    protected bool freeToInteract;
    public bool FreeToInteract
    {
        get { return freeToInteract; }
        set
        {
            freeToInteract = value;
        }
    }
    /// <summary>
    /// Only vending machines accept queued people, through CanEnqueuePerson.
    /// </summary>
    public bool IsQueueable { get { return PropType == global::PropType.VendingMachine; } }

    /// <summary>
    /// Order per step: serve the queue head if the prop is free, then check the running
    /// interaction, then refresh bin state.
    /// </summary>
    public override void UpdateStep(float deltaTime)
    {
        base.UpdateStep(deltaTime);

        if (ShouldHandleQueue())
        {
            Person person = PersonQueue[0];
            if(person!=null)
            {
                // A head whose target prop is no longer this one is dequeued instead of being
                // served; otherwise it is told its wait is over.
                if( person.CurrentTargetProp == null || person.CurrentTargetProp != this)
                {
                    Debug.LogWarning(person.GetName() + " target prop is not " + GetDebugDesc() + ", but is still in queue for that prop! will remove them from queue");
                    DequeuePerson(person);
                }
                else
                {
                    person.FinishedQueuingForProp(this);
                }
            }
        }

        CheckPersonInteraction();

        if (IsBin)
        {
            UpdateBinState();
        }
    }

    public override bool CanEnqueuePerson(Person person)
    {
        if(!IsQueueable)
        {
            return false;
        }
        return base.CanEnqueuePerson(person);        
    }

    /// <summary>
    /// Besides the base conditions the prop must be free, so nobody is served while someone is
    /// walking to it or using it.
    /// </summary>
    public override bool ShouldHandleQueue()
    {
        if (!base.ShouldHandleQueue())
        {
            return false;
        }
        return FreeToInteract;
    }

    //begin walk to interact
    public virtual void PersonBegunWalkToInteract(Person person)
    {
        // Reserves the prop before the person arrives so the queue is not served in the meantime.
        FreeToInteract = false;
        InteractingPerson = person;
    }

    //begin interaction with sick person
    public virtual void BeginPersonInteraction(Person person)
    {
        // Dequeues the person in case they were waiting; benches get no timer, so they stay
        // occupied until FinishPersonInteraction is called.
        FreeToInteract = false;
        InteractingPerson = person;

        //remove from queue in case queueing had started
        DequeuePerson(person);

        //All up benches don't need a timer
        if (!IsBench)
        {
            DateTime futureTime = new DateTime();
            float interactionTime = PropDefinition.GetPropInteractionTime(PropType);
            // Duration comes from the type's interaction time, measured from TimeManager.Now.
            futureTime = TimeManager.GetFutureDateTime(interactionTime);

            if (personInteractionTimer == null)
            {
                personInteractionTimer = new TimeObject(TimeManager.Now, futureTime);
            }
            else
            {
                personInteractionTimer.InitTimer(TimeManager.Now, futureTime);
            }
        }
    }

    //end interaction with person
    public virtual void FinishPersonInteraction(Person person)
    {
        // Only the current interacting person can release the prop; calls for anyone else are
        // ignored.
        if(person == InteractingPerson)
        {
            FreeToInteract = true;

            //Reset data
            InteractingPerson = null;
            personInteractionTimer = null;
        }        
    }

    //check if interaction is done EVERY FRAME
    void CheckPersonInteraction()
    {
        // Frees the prop when the recorded person has switched targets, telling FilthManager for a
        // bin; a finished timer asks the person to finish and repeats each step until
        // FinishPersonInteraction clears the timer.
        if(InteractingPerson == null)
        {
            return;
        }

        //If the person is not interacting with this prop, but he's still set here in the interaction
        if (InteractingPerson.CurrentTargetProp != this)
        {
            Debug.LogError(InteractingPerson.GetName() + " is not interacting with prop " + ToString() + ", but prop is still taken! Will free prop...");

            if (PropType == global::PropType.Bin)
            {
                FilthManager.InteractingBinMovedOrActionCancelled(CenterCell.BlockRegion, this);
            }
            InteractingPerson = null;
            FreeToInteract = true;
            return;
        }

        //check every frame if interaction time out
        if (personInteractionTimer != null && personInteractionTimer.HasFinished)
        {
            InteractingPerson.FinishPropInteraction();
        }       
    }

    #endregion Queue & Interaction

    #region UI event handling

    /// <summary>
    /// Always returns false; immovable props have dragging disabled, and otherwise stored money
    /// above the threshold is collected.
    /// </summary>
    public override bool DetailsSelected()
    {
        if (!CanBeMoved())
        {
            DisableDrag();
            return false;
        }
        if (CanCollectMoney())
        {
            CollectMoney();
            return false;
        }
        return false;
    }

    public override void CollectMoney()
    {
        // Progress is recorded before base.CollectMoney runs, so it counts the stored total at
        // that moment.
        if (CanCollectMoney())
        {
            AchievementsManager.Instance.AddProgress(AchievementType.VendingMachineCoins, StoredMoney);
        }
        base.CollectMoney();
    }

    //prop deselect
    public override void DetailsDeselected()
    {
        base.DetailsDeselected();
    }

    #endregion

    #region Getters & Overrides

    public override string GetName()
    {
        return propName;
    }

    public override string GetShortDescription()
    {
        // Filled with the interacting person's name through a localised format string; empty when
        // nobody is interacting.
        if(InteractingPerson!=null)
        {
            return string.Format(LocalizationManager.GetText("PROP_MISC_CURRENTPATIENT_TEXT"), InteractingPerson.GetName());
        }
        return string.Empty;
    }

    public override string GetLongDescription()
    {
        return description;
    }

    public override string GetDebugDesc()
    {
        // Type name and item id, e.g. "Bin #42".
        return PropType + " #" + ItemId;
    }

    //Override ToString for better formatting

    public override string ToString()
    {
        return GetDebugDesc();
    }

    //Override equal and hash code functions to make this class more suitable when used in HasSet

    public override bool Equals(object obj)
    {  
        // Two props are equal when their ItemId and CenterCell match under ==; both change when
        // the prop is moved or re-identified.
        if (obj == null || (!(obj is Prop)))
        {
            return false;
        }

        var objProp = obj as Prop;

        if (objProp.ItemId == ItemId && objProp.CenterCell == CenterCell)
            return true;
        else
            return false;
    }

    public override int GetHashCode()
    {
        // E.g. ItemId 3 and CellId 7 give ((17 * 31) + 3) * 31 + 7 = 16437; the long id is cast to
        // int and CenterCell must be set.
        var hashCode = 17;
        hashCode = (hashCode * 31) + (int)ItemId;
        hashCode = (hashCode * 31) + CenterCell.CellId;
        return hashCode;
    }

    #endregion Getters & Overrides

    #region Private members

    //The display name of the prop
    string propName;

    //A string that describes what the prop does
    string description;

    //shape of prop, variable name set, never NULL
    List<Vector2> shape;

    //the interaction position of the prop
    Vector2 interactionOffset;

    //cell on which prop interacts with patients
    GridCell currentInteractionCell;

    //is this prop walkable or not?
    bool isWalkable;
    //is the prop interactable with?
    bool isInteractable;

    //save shape for when prop's placement is invalid                           
    List<Vector2> oldShape;
    /// <summary>
    /// Saved by BeginRelocation and restored by CancelRelocation together with oldShape.
    /// </summary>
    Vector2 oldInteractionOffset;

    //Developer tools things
    bool developerOnly;

    //Bin filth data;
    int storedFilth;

    /// <summary>
    /// True while modifiers from this prop are applied to cells, so UpdateCellModifiers knows
    /// whether removal has anything to undo.
    /// </summary>
    bool shouldRemoveCellModifiers;

    /// <summary>
    /// Set by the walk-to-interact and begin-interaction calls; cleared by FinishPersonInteraction
    /// or by CheckPersonInteraction when the person's target changes.
    /// </summary>
    public Person InteractingPerson;

    #endregion Privates

    #endregion Public methods
}
