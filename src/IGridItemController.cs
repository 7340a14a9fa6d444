using UnityEngine;

/// <summary>
/// The world model of a grid item (room or prop).
/// </summary>
public interface IGridItemController
{
    void Init(GridItem gridItem);

    GameObject GetGameObject();

    void Destroy();

    void UpdateModelPosition(Vector3 position);

    void PaintGridItem(ItemPlacementState state);

    void SetColliderLayer(int layer);

    void RotateCollider(Vector3 rotation);

    void HighlightObjectSelection();
}
