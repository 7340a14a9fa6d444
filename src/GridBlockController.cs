using UnityEngine;

/// <summary>
/// The world model of a grid block: an object at the block's centre that stands at lobby height
/// while the block is closed and keeps which of its walls and corridors are shown on each side.
/// </summary>
public class GridBlockController : MonoBehaviour, IGridBlockObject
{
    public bool IsOpen;
    private readonly bool[] walls = { true, true, true, true };
    private readonly bool[] corridors = new bool[4];

    public void UpdateModelPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void SetOpen(bool isOpen)
    {
        IsOpen = isOpen;
    }

    public void ToggleWall(ItemRotation rotation, bool flag)
    {
        walls[(int)rotation] = flag;
    }

    public void ToggleCorridor(ItemRotation rotation, bool flag)
    {
        corridors[(int)rotation] = flag;
    }

    public void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
