using UnityEngine;

public abstract class GridItemControllerDummy : IGridItemController
{
    public void Destroy()
    {
        //none
    }

    public GameObject GetGameObject()
    {
        return null;
    }

    public void HighlightObjectSelection()
    {
        //none
    }

    public void Init(GridItem gridItem)
    {
        //none
    }

    public void PaintGridItem(ItemPlacementState state)
    {
        //none
    }

    public void RotateCollider(Vector3 rotation)
    {
        //none
    }

    public void SetColliderLayer(int layer)
    {
        //none
    }

    public void SetColliderSize(Vector3 size)
    {
        //none
    }

    /// <summary>
    /// This two-argument overload is not part of the shown interface usage; it does nothing.
    /// </summary>
    public void UpdateBinState(int binState, bool unreachable)
    {
        //none
    }

    public void UpdateModelPosition(Vector3 position)
    {
        //none
    }

    public void UpdateStep(float deltaTime)
    {
        //none
    }
}
