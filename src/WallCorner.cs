/*
 * Pooled wall corner that repaints all of its meshes with an inner-wall material; Init records the
 * type and applies PaintShop's committed inner paint, so new corners match existing walls.
 */
using UnityEngine;

public class WallCorner : MonoPoolObject
{
    public WallType WallType;
    public MeshRenderer[] WallMeshes;

    public void Init(WallType wallType)
    {
        this.WallType = wallType;
        SetPaint(PaintShop.Instance.CurrentInnerWallPaint);
    }

    public void SetPaint(InnerWallPaintType paintType)
    {
        for (int i = 0; i < this.WallMeshes.Length; i++)
        {
            this.WallMeshes[i].material = PaintDefinition.GetInnerWallDefinition(paintType).GetMaterial();
        }
    }
}
