/*
 * Sets the category card's label once, on Start, to the plural name of the configured prop type.
 */
using UnityEngine;
using TMPro;

// A simple class used to populate the text name of a shop category from the prop definition
public class ShopCategoryCardName : MonoBehaviour
{
    public TextMeshProUGUI CardName;

    public PropType CardPropType;

    void Start()
    {
        CardName.text = PropDefinition.GetPropGenericPluralName(CardPropType);
    }
}
