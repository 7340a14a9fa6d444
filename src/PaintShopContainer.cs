/*
 * Save form of the paint shop state, serialized with Newtonsoft.Json under the keys shown. The
 * constructor that takes a PaintShop copies its owned sets into lists and records the current
 * paints. InitPaintShop reverses this and reapplies the current paints.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class PaintShopContainer
{
    [JsonProperty("outer_wall_paints")]
    public List<OuterWallPaintType> OwnedOuterWallPaints;

    [JsonProperty("inner_wall_paints")]
    public List<InnerWallPaintType> OwnedInnerWallPaints;

    [JsonProperty("floor_paints")]
    public List<FloorPaintType> OwnedFloorPaints;

    [JsonProperty("current_outer")]
    public OuterWallPaintType CurrentOuterWallPaint;
    [JsonProperty("current_inner")]
    public InnerWallPaintType CurrentInnerWallPaint;
    [JsonProperty("current_floor")]
    public FloorPaintType CurrentFloorPaint;

    [JsonConstructor]
    public PaintShopContainer()
    {
    }

    /// <summary>
    /// A null instance leaves every field at its default, so the owned lists stay null.
    /// </summary>
    public PaintShopContainer(PaintShop instance)
    {
        if (instance == null)
        {
            return;
        }

        SavePaintShop(instance);
    }

    private void SavePaintShop(PaintShop instance)
    {
        // ToList makes separate lists, so later changes to the shop's sets do not alter this
        // snapshot.
        OwnedOuterWallPaints = instance.OwnedOuterWallPaints.ToList();
        OwnedInnerWallPaints = instance.OwnedInnerWallPaints.ToList();
        OwnedFloorPaints = instance.OwnedFloorPaints.ToList();
        CurrentOuterWallPaint = instance.CurrentOuterWallPaint;
        CurrentInnerWallPaint = instance.CurrentInnerWallPaint;
        CurrentFloorPaint = instance.CurrentFloorPaint;
    }

    public void InitPaintShop(PaintShop instance)
    {
        // Building HashSets drops any duplicate entries from the saved lists.
        instance.OwnedOuterWallPaints = new HashSet<OuterWallPaintType>(OwnedOuterWallPaints);
        instance.OwnedInnerWallPaints = new HashSet<InnerWallPaintType>(OwnedInnerWallPaints);
        instance.OwnedFloorPaints = new HashSet<FloorPaintType>(OwnedFloorPaints);
        instance.CurrentOuterWallPaint = CurrentOuterWallPaint;
        instance.CurrentInnerWallPaint = CurrentInnerWallPaint;
        instance.CurrentFloorPaint = CurrentFloorPaint;
        // The Set calls come after the fields are assigned, so the loaded paints are also applied
        // through PaintShop and not only stored.
        instance.SetOuterWallPaint(CurrentOuterWallPaint);
        instance.SetInnerWallPaint(CurrentInnerWallPaint);
        instance.SetFloorPaint(CurrentFloorPaint);
    }
}
