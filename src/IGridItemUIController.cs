using UnityEngine;

/// <summary>
/// The world UI shown over a grid item.
/// </summary>
public interface IGridItemUIController
{
    void Init(GridItem gridItem);

    void ToggleRangeImage(bool show);

    void ToggleUnreachableImage(bool show);

    Vector3 GetClaimMoneyMarkerPosition();
}
