/*
 * A do-nothing IPropUIController: each method ignores its input, and the claim money marker
 * position is always Vector3.zero.
 */
using UnityEngine;

public class PropUIControllerDummy : IPropUIController
{
    public void Init(GridItem gridItem)
    {
        //none
    }

    public void ToggleRangeImage(bool show)
    {
        //none
    }

    public void ToggleUnreachableImage(bool show)
    {
        //none
    }

    public Vector3 GetClaimMoneyMarkerPosition()
    {
        return Vector3.zero;
    }

    public void UpdateBinReachability(bool isUnreachable)
    {
        //none
    }
}
