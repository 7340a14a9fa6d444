using UnityEngine;

/// <summary>
/// The world UI shown over a grid item.
/// </summary>
public interface IGridItemUIController
{
    void Init(GridItem gridItem);

    void ToggleRangeImage(bool flag);

    void ToggleUnreachableImage(bool flag);

    Vector3 GetClaimMoneyMarkerPosition();
}
