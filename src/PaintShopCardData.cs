/*
 * Adapts paint definitions and the paint shop to one common card interface, with one
 * implementation each for floors, outer walls and inner walls. Each implementation stores a single
 * paint type and forwards queries to PaintDefinition for the name, prices, currency, sprite and
 * extra-content flag. It goes to PaintShop for ownership, selection, buying, applying and
 * previewing. Timed availability and remaining time come from TimedContentManager, but only for
 * extra content that is not yet owned. The three classes share the same logic and differ only in
 * which definitions and shop members they use.
 */
using UnityEngine;

/// <summary>
/// Data behind one card; PaintShopCard reads all of its display state through these members.
/// </summary>
public abstract class PaintShopCardData
{
    public abstract string GetName();
    public abstract int GetPrice();
    public abstract Currency GetCurrency();
    public abstract int GetBlueprintsPrice();
    public abstract Sprite GetSprite();
    public abstract void Purchase();
    public abstract void Apply();
    public abstract void SetPreview();
    public abstract bool IsOwned();
    public abstract bool IsSelected();
    public abstract bool IsAvailable();
    public abstract bool IsExtraContent();

    /// <summary>
    /// A negative value means no timer, because PaintShopCard shows a timer only for values above
    /// zero.
    /// </summary>
    public virtual float GetRemainingContentTime()
    {
        return -1;
    }
}

public class FloorPaintShopCardData : PaintShopCardData
{
    /// <summary>
    /// The only state; every query is looked up fresh from PaintDefinition, TimedContentManager or
    /// PaintShop, so nothing is cached here.
    /// </summary>
    private FloorPaintType paintType;

    public FloorPaintShopCardData(FloorPaintType paintType)
    {
        this.paintType = paintType;
    }

    /// <summary>
    /// Apply sets the paint with one argument, while SetPreview passes true as a second argument to
    /// the same PaintShop method.
    /// </summary>
    public override void Apply()
    {
        PaintShop.Instance.SetFloorPaint(paintType);
    }

    public override int GetBlueprintsPrice()
    {
        return PaintDefinition.GetFloorDefinition(paintType).GetBlueprintsPrice();
    }

    public override string GetName()
    {
        return PaintDefinition.GetFloorDefinition(paintType).GetName();
    }

    public override int GetPrice()
    {
        return PaintDefinition.GetFloorDefinition(paintType).GetPrice();
    }

    public override Currency GetCurrency()
    {
        return PaintDefinition.GetFloorDefinition(paintType).GetCurrency();
    }

    public override Sprite GetSprite()
    {
        return PaintDefinition.GetFloorDefinition(paintType).GetSprite();
    }

    public override bool IsOwned()
    {
        return PaintShop.Instance.IsFloorPaintOwned(paintType);
    }

    /// <summary>
    /// Selected only when this paint is the current floor paint and no floor preview is active, so
    /// during a preview no floor card counts as selected.
    /// </summary>
    public override bool IsSelected()
    {
        return paintType == PaintShop.Instance.CurrentFloorPaint && PaintShop.Instance.CurrentPreviewFloorPaint == FloorPaintType.None;
    }

    /// <summary>
    /// Owned gives true; unowned extra content gives TimedContentManager's answer; an unowned
    /// regular paint gives true. PaintShopListController drops any card for which this is false.
    /// </summary>
    public override bool IsAvailable()
    {
        // If you own it, I doesn't matter the time
        if (IsOwned())
        {
            return true;
        }

        // If paint is extra content, load by timed content manager
        if (IsExtraContent())
        {
            return TimedContentManager.Instance.IsFloorAvailable(paintType);
        }

        return true;
    }

    public override bool IsExtraContent()
    {
        return PaintDefinition.GetFloorDefinition(paintType).IsExtraContent;
    }

    public override float GetRemainingContentTime()
    {
        // If you own an item or it's not extra content don't show any time
        if (IsOwned() || !IsExtraContent())
        {
            // Returns the base -1 so the card hides its timer.
            return base.GetRemainingContentTime();
        }

        // Remaining time for this floor paint as reported by TimedContentManager.
        return TimedContentManager.Instance.GetMaxRemainingFloorTime(paintType);
    }

    public override void Purchase()
    {
        // Passes true as the second argument; on the direct buy path PaintShopCard has already
        // taken the price and blueprints before calling this.
        PaintShop.Instance.BuyFloorPaint(paintType, true);
    }

    public override void SetPreview()
    {
        PaintShop.Instance.SetFloorPaint(paintType, true);
    }
}

/// <summary>
/// Same pattern as the floor card, using outer wall definitions and PaintShop's outer wall members.
/// </summary>
public class OuterWallPaintShopCardData : PaintShopCardData
{
    private OuterWallPaintType paintType;

    public OuterWallPaintShopCardData(OuterWallPaintType paintType)
    {
        this.paintType = paintType;
    }

    public override void Apply()
    {
        PaintShop.Instance.SetOuterWallPaint(paintType);
    }

    public override int GetBlueprintsPrice()
    {
        return PaintDefinition.GetOuterWallDefinition(paintType).GetBlueprintsPrice();
    }

    public override string GetName()
    {
        return PaintDefinition.GetOuterWallDefinition(paintType).GetName();
    }

    public override int GetPrice()
    {
        return PaintDefinition.GetOuterWallDefinition(paintType).GetPrice();
    }

    public override Currency GetCurrency()
    {
        return PaintDefinition.GetOuterWallDefinition(paintType).GetCurrency();
    }

    public override Sprite GetSprite()
    {
        return PaintDefinition.GetOuterWallDefinition(paintType).GetSprite();
    }

    public override bool IsOwned()
    {
        return PaintShop.Instance.IsOuterWallPaintOwned(paintType);
    }

    public override bool IsSelected()
    {
        // Selected only when this is the current outer wall paint and no outer wall preview is
        // active.
        return paintType == PaintShop.Instance.CurrentOuterWallPaint && PaintShop.Instance.CurrentPreviewOuterWallPaint == OuterWallPaintType.None;
    }

    /// <summary>
    /// Owned paints, and unowned paints that are not extra content, give true; otherwise
    /// TimedContentManager decides.
    /// </summary>
    public override bool IsAvailable()
    {
        // If you own it, I doesn't matter the time
        if (IsOwned())
        {
            return true;
        }

        // If paint is extra content, load by timed content manager
        if (IsExtraContent())
        {
            return TimedContentManager.Instance.IsOuterWallAvailable(paintType);
        }

        return true;
    }

    public override float GetRemainingContentTime()
    {
        // If you own an item or it's not extra content don't show any time
        if (IsOwned() || !IsExtraContent())
        {
            return base.GetRemainingContentTime();
        }

        return TimedContentManager.Instance.GetMaxRemainingOuterWallTime(paintType);
    }

    public override bool IsExtraContent()
    {
        return PaintDefinition.GetOuterWallDefinition(paintType).IsExtraContent;
    }

    public override void Purchase()
    {
        PaintShop.Instance.BuyOuterWallPaint(paintType, true);
    }

    public override void SetPreview()
    {
        PaintShop.Instance.SetOuterWallPaint(paintType, true);
    }
}

/// <summary>
/// Same pattern again, for inner wall paints.
/// </summary>
public class InnerWallPaintShopCardData : PaintShopCardData
{
    private InnerWallPaintType paintType;

    public InnerWallPaintShopCardData(InnerWallPaintType paintType)
    {
        this.paintType = paintType;
    }

    public override void Apply()
    {
        PaintShop.Instance.SetInnerWallPaint(paintType);
    }

    public override int GetBlueprintsPrice()
    {
        return PaintDefinition.GetInnerWallDefinition(paintType).GetBlueprintsPrice();
    }

    public override string GetName()
    {
        return PaintDefinition.GetInnerWallDefinition(paintType).GetName();
    }

    public override int GetPrice()
    {
        return PaintDefinition.GetInnerWallDefinition(paintType).GetPrice();
    }

    public override Currency GetCurrency()
    {
        return PaintDefinition.GetInnerWallDefinition(paintType).GetCurrency();
    }

    public override Sprite GetSprite()
    {
        return PaintDefinition.GetInnerWallDefinition(paintType).GetSprite();
    }

    public override bool IsOwned()
    {
        return PaintShop.Instance.IsInnerWallPaintOwned(paintType);
    }

    public override bool IsSelected()
    {
        // Selected only while no inner wall preview is active and this paint is the current one.
        return paintType == PaintShop.Instance.CurrentInnerWallPaint && PaintShop.Instance.CurrentPreviewInnerWallPaint == InnerWallPaintType.None;
    }

    public override bool IsAvailable()
    {
        // If you own it, I doesn't matter the time
        if (IsOwned())
        {
            return true;
        }

        // If paint is extra content, load by timed content manager
        if (IsExtraContent())
        {
            return TimedContentManager.Instance.IsInnerWallAvailable(paintType);
        }

        return true;
    }

    public override float GetRemainingContentTime()
    {
        // If you own an item or it's not extra content don't show any time
        if (IsOwned() || !IsExtraContent())
        {
            return base.GetRemainingContentTime();
        }

        // Reached only for unowned extra content; in every other case the base -1 hides the timer.
        return TimedContentManager.Instance.GetMaxRemainingInnerWallTime(paintType);
    }

    public override bool IsExtraContent()
    {
        return PaintDefinition.GetInnerWallDefinition(paintType).IsExtraContent;
    }

    public override void Purchase()
    {
        PaintShop.Instance.BuyInnerWallPaint(paintType, true);
    }

    public override void SetPreview()
    {
        PaintShop.Instance.SetInnerWallPaint(paintType, true);
    }
}
