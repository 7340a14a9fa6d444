/*
 * Fills one effect row with a name and an optional value, then activates the row. A null value
 * hides the value label's parent, so the row shows only the name.
 */
using UnityEngine;
using TMPro;

public class WarehouseItemEffectsUIItem : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI EffectName;
    [SerializeField]
    TextMeshProUGUI EffectValue;

    public void RefreshEffects(string name, string value) {
        RefreshEffectName(name);
        RefreshEffectValue(value);
        this.gameObject.SetActive(true);
    }

    private void RefreshEffectName(string name) {
        if (EffectName != null) {
            EffectName.text = name;
        }
    }

    private void RefreshEffectValue(string value) {

        if (EffectValue != null) {
            // The parent object is toggled, so anything else under it hides too; an empty string
            // still counts as a value and keeps it visible.
            EffectValue.transform.parent.gameObject.SetActive((value != null));
            if (value != null) {
                EffectValue.text = value;
            }
        }
    }
}
