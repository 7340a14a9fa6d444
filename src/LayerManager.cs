/*
 * Gives central names for the project's Unity layers and resolves each name to a layer through
 * LayerMask.NameToLayer.
 */
using UnityEngine;

public class LayerManager
{
    public static string GridLayerName = "Grid",
        ClickableLayerName = "Clickable",
        DraggableLayerName = "Draggable",
        RaycastPlaneLayerName = "Plane",
        InactiveLayerName = "Inactive",
        EmptyLayerName = "EmptyLayer",
        UILayerName = "UI",
        WorldUIName = "World UI";

    /// <summary>
    /// The resulting LayerMask holds the layer index itself, not a one-bit mask. A name with no
    /// matching layer gives -1.
    /// </summary>
    public static LayerMask GetLayer(string layerName)
    {
        return LayerMask.NameToLayer(layerName);
    }

    public static LayerMask GetInactiveObjectsLayer()
    {
        return GetLayer(InactiveLayerName);
    }

    public static LayerMask GetDraggableObjectsLayer()
    {
        return GetLayer(DraggableLayerName);
    }

    public static LayerMask GetClickableObjectsLayer()
    {
        return GetLayer(ClickableLayerName);
    }

    public static LayerMask GetRaycastPlaneObjectsLayer()
    {
        return GetLayer(RaycastPlaneLayerName);
    }

    public static LayerMask GetGridObjectsLayer()
    {
        return GetLayer(GridLayerName);
    }

    public static LayerMask GetEmptyLayerObjectsLayer()
    {
        return GetLayer(EmptyLayerName);
    }

    public static LayerMask GetUIObjectsLayer()
    {
        return GetLayer(UILayerName);
    }

    public static LayerMask GetWorldUIObjectsLayer()
    {
        return GetLayer(WorldUIName);
    }
}
