using UnityEngine;

/// <summary>
/// The world model of a grid block: an object at the block's centre that stands at lobby height
/// while the block is closed; its walls and corridors are the model's art.
/// </summary>
public class GridBlockController : MonoBehaviour, IGridBlockObject
{
    public bool IsOpen;

    public void UpdateModelPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void SetOpen(bool isOpen)
    {
        IsOpen = isOpen;
    }

    public void ToggleWall(ItemRotation rotation, bool show) { }

    public void ToggleCorridor(ItemRotation rotation, bool show) { }

    public void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
