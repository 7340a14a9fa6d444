using UnityEngine;

/// <summary>
/// An item of a DragDropGroup that can be dragged and dropped onto another item of the group.
/// </summary>
public interface IDragDropGroupItem
{
    void SetDragDropGroup(DragDropGroup group);

    Vector2 GetPosition();

    bool IsValidDragDropTarget();

    void RefreshAsClosestTarget(bool isClosest);
}
