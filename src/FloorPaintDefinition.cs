/*
 * Floor paint whose material and sprite are looked up through ResourcesManager by its PaintType
 * field, which the constructor does not set and must be assigned before either lookup.
 */
using UnityEngine;

public class FloorPaintDefinition : PaintDefinition {
    public FloorPaintType PaintType;
    public FloorPaintDefinition(string name, int price, Currency currency, int blueprintsPrice, string materialName, string spriteName, bool isExtraContent = false) 
        : base(name, price, currency, blueprintsPrice, materialName, spriteName, isExtraContent) { }

    public override Material GetMaterial() {
        return ResourcesManager.Instance.GetPaintMaterial(PaintType);
    }

    public override Sprite GetSprite() {
        return ResourcesManager.Instance.GetPaintSprite(PaintType);
    }
}
