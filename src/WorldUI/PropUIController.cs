using UnityEngine;

namespace WorldUI
{
    /// <summary>
    /// The world UI over a prop: the grid item indicators, with the range indicator sized to the
    /// prop's beauty range and the unreachable indicator shown for a bin nobody can reach.
    /// </summary>
    public class PropUIController : GridItemUIController, IPropUIController
    {
        public void UpdateBinReachability(bool isUnreachable)
        {
            ToggleUnreachableImage(isUnreachable);
        }

        protected override int GetRangeIndicatorSize()
        {
            Prop prop = GridItem as Prop;
            if (prop == null)
            {
                return -1;
            }

            // the range reaches that many cells on each side of the prop
            int range = PropDefinition.GetPropBeautyRange(prop.PropType, prop.ModelVariation);
            return range > 0 ? range * 2 : -1;
        }
    }
}
