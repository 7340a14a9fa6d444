/*
 * Tracks which paints the player owns, which are applied and which are being previewed, for outer
 * walls, inner walls and floors, behind a lazily created singleton. Init must run before any Set
 * or Buy call, because those methods read the owned sets that Init creates. Each Set method either
 * commits an owned paint and clears that category's preview, or, with preview true, shows any
 * paint without an ownership check. It then pushes the material into the scene unless
 * HossimSettings.IsTesting is set. SetCurrentPaints re-applies the committed paints, and the Buy
 * methods add to the owned set before optionally committing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PaintShop
{
    /// <summary>
    /// Created on first Instance access; the private setter is the only other writer.
    /// </summary>
    private static PaintShop instance;
    
    public HashSet<OuterWallPaintType> OwnedOuterWallPaints;
    public HashSet<InnerWallPaintType> OwnedInnerWallPaints;
    public HashSet<FloorPaintType> OwnedFloorPaints;

    public OuterWallPaintType CurrentOuterWallPaint;
    public InnerWallPaintType CurrentInnerWallPaint;
    public FloorPaintType CurrentFloorPaint;

    /// <summary>
    /// None marks no active preview; any other value is a paint being shown but not committed.
    /// </summary>
    public OuterWallPaintType CurrentPreviewOuterWallPaint;
    public InnerWallPaintType CurrentPreviewInnerWallPaint;
    public FloorPaintType CurrentPreviewFloorPaint;


    public static PaintShop Instance
    {
        get
        {
            if (instance == null)
                instance = new PaintShop();

            return instance;
        }
        private set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Resets ownership to the Basic paint of each kind and applies it; calling this again discards
    /// anything bought earlier.
    /// </summary>
    public void Init()
    {
        OwnedOuterWallPaints = new HashSet<OuterWallPaintType>() { OuterWallPaintType.Basic };
        OwnedInnerWallPaints = new HashSet<InnerWallPaintType>() { InnerWallPaintType.Basic };
        OwnedFloorPaints = new HashSet<FloorPaintType>() { FloorPaintType.Basic };

        CurrentOuterWallPaint = OuterWallPaintType.Basic;
        CurrentInnerWallPaint = InnerWallPaintType.Basic;
        CurrentFloorPaint = FloorPaintType.Basic;

        SetOuterWallPaint(CurrentOuterWallPaint, false);
        SetInnerWallPaint(CurrentInnerWallPaint, false);
        SetFloorPaint(CurrentFloorPaint, false);
    }

    /// <summary>
    /// Re-applies the committed paints over any preview and ends with all three preview fields set
    /// to None.
    /// </summary>
    public void SetCurrentPaints()
    {
        SetOuterWallPaint(CurrentOuterWallPaint, false);
        SetInnerWallPaint(CurrentInnerWallPaint, false);
        SetFloorPaint(CurrentFloorPaint, false);

        this.CurrentPreviewFloorPaint = FloorPaintType.None;
        this.CurrentPreviewInnerWallPaint = InnerWallPaintType.None;
        this.CurrentPreviewOuterWallPaint = OuterWallPaintType.None;
    }


    /// <summary>
    /// Example: previewing an unowned Blue sets CurrentPreviewOuterWallPaint to Blue and repaints
    /// the wall while the committed paint stays the same; committing an unowned Blue returns before
    /// changing anything.
    /// </summary>
    public void SetOuterWallPaint(OuterWallPaintType paintType, bool preview = false)
    {
        if (!OwnedOuterWallPaints.Contains(paintType) && !preview)
            return;

        if (!preview)
        {
            CurrentOuterWallPaint = paintType;
            CurrentPreviewOuterWallPaint = OuterWallPaintType.None;
        }
        else
            CurrentPreviewOuterWallPaint = paintType;

        // Under testing the state still changes, but the scene is not touched, so the scene
        // objects need not exist.
        if (HossimSettings.IsTesting)
            return;

        // GetOuterWallDefinition returns null for unregistered types, so a preview with None would
        // fail at GetMaterial.
        HospitalEnvironmentManager.Instance.OuterWall.GetComponent<MeshRenderer>().material = PaintDefinition.GetOuterWallDefinition(paintType).GetMaterial();
    }

    public void SetFloorPaint(FloorPaintType paintType, bool preview = false)
    {
        if (!OwnedFloorPaints.Contains(paintType) && !preview)
            return;

        if (!preview)
        {
            CurrentFloorPaint = paintType;
            this.CurrentPreviewFloorPaint = FloorPaintType.None;
        }
        else
            this.CurrentPreviewFloorPaint = paintType;


        if (HossimSettings.IsTesting)
            return;

        HospitalEnvironmentManager.Instance.Floor.GetComponent<MeshRenderer>().material = PaintDefinition.GetFloorDefinition(paintType).GetMaterial();

    }

    public void SetInnerWallPaint(InnerWallPaintType paintType, bool preview = false)
    {
        if (!this.OwnedInnerWallPaints.Contains(paintType) && !preview)
            return;

        if (!preview)
        {
            CurrentInnerWallPaint = paintType;
            this.CurrentPreviewInnerWallPaint = InnerWallPaintType.None;
        }
        else
            this.CurrentPreviewInnerWallPaint = paintType;

        if (HossimSettings.IsTesting)
            return;

        // Inner paint has no single renderer: every WallCorner in every room list is repainted,
        // and null slots are skipped.
        foreach (KeyValuePair<long, List<WallCorner>> wallKvp in RoomWallManager.WallsPerRoom)
        {
            for (int i = 0; i < wallKvp.Value.Count; i++)
            {
                WallCorner wall = wallKvp.Value[i];
                if (wall == null)
                {
                    continue;
                }
                wall.SetPaint(paintType);
            }
        }
    }


    /// <summary>
    /// Adding an owned type again leaves the HashSet unchanged; with setActive the purchase is
    /// committed straight away and now passes the ownership check.
    /// </summary>
    public void BuyFloorPaint(FloorPaintType paintType, bool setActive = true)
    {
        this.OwnedFloorPaints.Add(paintType);

        if (setActive)
            SetFloorPaint(paintType, false);
    }

    public void BuyOuterWallPaint(OuterWallPaintType paintType, bool setActive = true)
    {
        this.OwnedOuterWallPaints.Add(paintType);

        if (setActive)
            SetOuterWallPaint(paintType, false);
    }

    public void BuyInnerWallPaint(InnerWallPaintType paintType, bool setActive = true)
    {
        this.OwnedInnerWallPaints.Add(paintType);

        if (setActive)
            SetInnerWallPaint(paintType, false);
    }

    /// <summary>
    /// Guarded against null, unlike the Set methods, so it returns false before Init instead of
    /// throwing.
    /// </summary>
    public bool IsOuterWallPaintOwned(OuterWallPaintType paintType)
    {
        if (this.OwnedOuterWallPaints == null)
            return false;

        return this.OwnedOuterWallPaints.Contains(paintType);
    }

    public bool IsInnerWallPaintOwned(InnerWallPaintType paintType)
    {
        if (this.OwnedInnerWallPaints == null)
            return false;

        return this.OwnedInnerWallPaints.Contains(paintType);
    }

    public bool IsFloorPaintOwned(FloorPaintType paintType)
    {
        if (this.OwnedFloorPaints == null)
            return false;

        return this.OwnedFloorPaints.Contains(paintType);
    }

    /// <summary>
    /// Level 4 and above unlocks the shop; a level-3 player gets false.
    /// </summary>
    public bool IsPaintShopUnlocked()
    {
        return PlayerProfile.CurrentPlayer.Level >= 4;
    }
}
