/// <summary>
/// Pairs a prop type with one model variation, identifying one card in the prop list.
/// </summary>
public class ShopCardPropData
{
    public PropType PropType;
    public int ModelVariation;

    public ShopCardPropData(PropType propType, int modelVariation)
    {
        PropType = propType;
        ModelVariation = modelVariation;
    }
}
