using UnityEngine;

/// <summary>
/// The world model of a grid block: its floor, walls and corridors.
/// </summary>
public interface IGridBlockObject
{
    void UpdateModelPosition(Vector3 position);

    void SetOpen(bool isOpen);

    void ToggleWall(ItemRotation rotation, bool show);

    void ToggleCorridor(ItemRotation rotation, bool show);

    void Destroy();
}
