/*
 * Holds the paint catalogue for outer walls, inner walls and floors as static definition objects.
 * Each definition carries a localisation key, a price in one currency, a blueprint price, material
 * and sprite names and an extra-content flag. The three Get…Definition lookups build dictionaries
 * keyed by paint type on first use, through CreatePaintDefinitions. That method also writes each
 * definition's PaintType from its dictionary key. The wall definitions depend on that step: their
 * GetMaterial and GetSprite look up resources by PaintType, which holds the enum's default until
 * CreatePaintDefinitions has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inner-wall paint whose resources are fetched by paint type, not by the stored material and
/// sprite names.
/// </summary>
public class WallPaintDefinition : PaintDefinition
{
    /// <summary>
    /// Set from the dictionary key in CreatePaintDefinitions; Wall_Pink, for example, receives
    /// InnerWallPaintType.Pink when it is registered.
    /// </summary>
    public InnerWallPaintType PaintType;

    public WallPaintDefinition(string name, int price, Currency currency, int blueprintsPrice, string materialName, string spriteName, bool isExtraContent = false) : base(name, price, currency, blueprintsPrice, materialName, spriteName, isExtraContent)
    {
    }

    /// <summary>
    /// Each call goes back to ResourcesManager.Instance; nothing is cached on the definition.
    /// </summary>
    public override Material GetMaterial()
    {
        return ResourcesManager.Instance.GetPaintMaterial(this.PaintType);
    }

    public override Sprite GetSprite()
    {
        return ResourcesManager.Instance.GetPaintSprite(this.PaintType);
    }
}

/// <summary>
/// Base for all three paint kinds: stores pricing and asset names, and leaves material and sprite
/// resolution to each subclass.
/// </summary>
public abstract class PaintDefinition
{
    /// <summary>
    /// Null until the first Get…Definition call; CreatePaintDefinitions fills all three tables at
    /// once, so any one lookup also populates the other two.
    /// </summary>
    public static Dictionary<OuterWallPaintType, OuterPaintDefinition> OuterWallsPaintDefinitions = null;
    public static Dictionary<InnerWallPaintType, WallPaintDefinition> InnerWallsPaintDefinitions = null;
    public static Dictionary<FloorPaintType, FloorPaintDefinition> FloorPaintDefinitions = null;



    // OUTER PAINTS
    public static OuterPaintDefinition Outer_Basic = new OuterPaintDefinition("OUTER_BASIC", 0, Currency.Regular, 0, "outer_basic", "outer_basic_sprite", false);
    /// <summary>
    /// Arguments read as name key, price, currency, blueprints price, material name, sprite name,
    /// extra-content flag: Outer_Pink costs 15000 Regular plus 5 blueprints, while Outer_Blue costs
    /// 30 Premium and no blueprints.
    /// </summary>
    public static OuterPaintDefinition Outer_Pink = new OuterPaintDefinition("OUTER_PINK", 15000, Currency.Regular, 5, "outer_pink", "outer_pink_sprite", false);
    public static OuterPaintDefinition Outer_Blue = new OuterPaintDefinition("OUTER_BLUE", 30, Currency.Premium, 0, "outer_blue", "outer_blue_sprite", false);
    public static OuterPaintDefinition Outer_Green = new OuterPaintDefinition("OUTER_GREEN", 25, Currency.Premium, 0, "outer_green", "outer_wall_green", false);
    /// <summary>
    /// The Halloween entries are the only ones in this catalogue passed true for isExtraContent.
    /// </summary>
    public static OuterPaintDefinition Outer_Halloween_1 = new OuterPaintDefinition("OUTER_HALLOWEEN_1", 40, Currency.Premium, 0, "outer_halloween_1", "outer_wall_h1", true);
    public static OuterPaintDefinition Outer_Halloween_2 = new OuterPaintDefinition("OUTER_HALLOWEEN_2", 35, Currency.Premium, 0, "outer_halloween_2", "outer_wall_h2", true);

    // FLOOR PAINTS
    public static FloorPaintDefinition Floor_Basic = new FloorPaintDefinition("FLOOR_BASIC", 200, Currency.Regular, 0, "floor_basic", "floor_basic_sprite", false);
    public static FloorPaintDefinition Floor_Light_Blue = new FloorPaintDefinition("FLOOR_LIGHT_BLUE", 20000, Currency.Regular, 10, "floor_light_blue", "floor_light_blue_sprite", false);
    public static FloorPaintDefinition Floor_Green = new FloorPaintDefinition("FLOOR_GREEN", 50, Currency.Premium, 0, "floor_green", "floor_green_sprite", false);
    public static FloorPaintDefinition Floor_Pink = new FloorPaintDefinition("FLOOR_PINK", 45, Currency.Premium, 0, "floor_pink", "floor_pink_sprite", false);
    public static FloorPaintDefinition Floor_Light_Pink = new FloorPaintDefinition("FLOOR_LIGHT_PINK", 20000, Currency.Regular, 10, "floor_light_pink", "floor_light_pink_sprite", false);
    public static FloorPaintDefinition Floor_Purple = new FloorPaintDefinition("FLOOR_PURPLE", 50, Currency.Premium, 0, "floor_purple", "floor_purple_sprite", false);
    public static FloorPaintDefinition Floor_Red = new FloorPaintDefinition("FLOOR_RED", 45, Currency.Premium, 0, "floor_red", "floor_red_sprite", false);
    public static FloorPaintDefinition Floor_Yellow = new FloorPaintDefinition("FLOOR_YELLOW", 50, Currency.Premium, 0, "floor_yellow", "floor_yellow_sprite", false);
    public static FloorPaintDefinition Floor_Halloween_1 = new FloorPaintDefinition("FLOOR_HALLOWEEN_1", 70, Currency.Premium, 0, "floor_halloween_001", "floor_halloween_01_sprite", true);
    public static FloorPaintDefinition Floor_Halloween_2 = new FloorPaintDefinition("FLOOR_HALLOWEEN_2", 60, Currency.Premium, 0, "floor_halloween_002", "floor_halloween_02_sprite", true);

    // INNER PAINTS
    public static WallPaintDefinition Wall_Basic = new WallPaintDefinition("WALL_BASIC", 200, Currency.Regular, 0, "wall_basic", "wall_basic_sprite", false);
    public static WallPaintDefinition Wall_Pink = new WallPaintDefinition("WALL_PINK", 35, Currency.Premium, 0, "wall_pink", "wall_pink_sprite", false);
    public static WallPaintDefinition Wall_Light_Blue = new WallPaintDefinition("WALL_LIGHT_BLUE", 30, Currency.Premium, 0, "wall_light_blue", "wall_light_blue_sprite", false);
    public static WallPaintDefinition Wall_Yellow = new WallPaintDefinition("WALL_YELLOW", 25, Currency.Premium, 0, "wall_yellow", "wall_yellow_sprite", false);
    public static WallPaintDefinition Wall_Halloween_1 = new WallPaintDefinition("WALL_HALLOWEEN_1", 40, Currency.Premium, 0, "wall_h1", "wall_halloween_1", true);
    public static WallPaintDefinition Wall_Halloween_2 = new WallPaintDefinition("WALL_HALLOWEEN_2", 35, Currency.Premium, 0, "wall_h2", "wall_halloween_2", true);

    /// <summary>
    /// Rebuilds all three tables from scratch; Dictionary.Add throws if a key is added twice, so
    /// each paint type may appear only once per table.
    /// </summary>
    private static void CreatePaintDefinitions()
    {
        OuterWallsPaintDefinitions = new Dictionary<OuterWallPaintType, OuterPaintDefinition>();
        InnerWallsPaintDefinitions = new Dictionary<InnerWallPaintType, WallPaintDefinition>();
        FloorPaintDefinitions = new Dictionary<FloorPaintType, FloorPaintDefinition>();
        

        OuterWallsPaintDefinitions.Add(OuterWallPaintType.Basic, Outer_Basic);
        OuterWallsPaintDefinitions.Add(OuterWallPaintType.Pink, Outer_Pink);
        OuterWallsPaintDefinitions.Add(OuterWallPaintType.Blue, Outer_Blue);
        OuterWallsPaintDefinitions.Add(OuterWallPaintType.Green, Outer_Green);
        OuterWallsPaintDefinitions.Add(OuterWallPaintType.Halloween_1, Outer_Halloween_1);
        OuterWallsPaintDefinitions.Add(OuterWallPaintType.Halloween_2, Outer_Halloween_2);

        // Writes each key back into its definition so later material and sprite lookups know which
        // type to resolve; Outer_Green, for example, ends with PaintType Green.
        foreach (var item in OuterWallsPaintDefinitions)
        {
            item.Value.PaintType = item.Key;
        }

        InnerWallsPaintDefinitions.Add(InnerWallPaintType.Basic, Wall_Basic);
        InnerWallsPaintDefinitions.Add(InnerWallPaintType.Pink, Wall_Pink);
        InnerWallsPaintDefinitions.Add(InnerWallPaintType.Light_Blue, Wall_Light_Blue);
        InnerWallsPaintDefinitions.Add(InnerWallPaintType.Yellow, Wall_Yellow);
        InnerWallsPaintDefinitions.Add(InnerWallPaintType.Halloween_1, Wall_Halloween_1);
        InnerWallsPaintDefinitions.Add(InnerWallPaintType.Halloween_2, Wall_Halloween_2);

        foreach (var item in InnerWallsPaintDefinitions)
        {
            item.Value.PaintType = item.Key;
        }

        FloorPaintDefinitions.Add(FloorPaintType.Basic, Floor_Basic);
        FloorPaintDefinitions.Add(FloorPaintType.Light_Blue, Floor_Light_Blue);
        FloorPaintDefinitions.Add(FloorPaintType.Green, Floor_Green);
        FloorPaintDefinitions.Add(FloorPaintType.Pink, Floor_Pink);
        FloorPaintDefinitions.Add(FloorPaintType.Light_Pink, Floor_Light_Pink);
        FloorPaintDefinitions.Add(FloorPaintType.Purple, Floor_Purple);
        FloorPaintDefinitions.Add(FloorPaintType.Red, Floor_Red);
        FloorPaintDefinitions.Add(FloorPaintType.Yellow, Floor_Yellow);
        FloorPaintDefinitions.Add(FloorPaintType.Halloween_1, Floor_Halloween_1);
        FloorPaintDefinitions.Add(FloorPaintType.Halloween_2, Floor_Halloween_2);

        foreach (var item in FloorPaintDefinitions)
        {
            item.Value.PaintType = item.Key;
        }
    }

    /// <summary>
    /// Returns the registered outer-wall definition, or null for any type not added in
    /// CreatePaintDefinitions, such as a None value, so callers chaining GetMaterial must pass a
    /// registered type.
    /// </summary>
    public static OuterPaintDefinition GetOuterWallDefinition(OuterWallPaintType paintType)
    {
        // Only this table's null check gates the build, but the build fills all three tables.
        if (OuterWallsPaintDefinitions == null)
        {
            CreatePaintDefinitions();
        }

        if (OuterWallsPaintDefinitions.ContainsKey(paintType))
            return OuterWallsPaintDefinitions[paintType];
        
        return null;
    }

    /// <summary>
    /// Same lazy build and null-for-unknown rule as the outer-wall lookup; WallCorner.SetPaint
    /// calls it once for each mesh it paints.
    /// </summary>
    public static WallPaintDefinition GetInnerWallDefinition(InnerWallPaintType paintType)
    {
        if (InnerWallsPaintDefinitions == null)
        {
            CreatePaintDefinitions();
        }

        if (InnerWallsPaintDefinitions.ContainsKey(paintType))
            return InnerWallsPaintDefinitions[paintType];

        return null;
    }

    public static FloorPaintDefinition GetFloorDefinition(FloorPaintType paintType)
    {
        if (FloorPaintDefinitions == null)
        {
            CreatePaintDefinitions();
        }

        if (FloorPaintDefinitions.ContainsKey(paintType))
            return FloorPaintDefinitions[paintType];

        return null;
    }


    /// <summary>
    /// Localisation key, not display text; GetName translates it on every call.
    /// </summary>
    private string nameKey;
    public string MaterialName;
    public string SpriteName;

    /// <summary>
    /// Pricing is private and reachable only through the virtual getters, which subclasses may
    /// override.
    /// </summary>
    private int Price;
    private Currency Currency;

    private int BlueprintsPrice;

    public bool IsExtraContent;

    public abstract UnityEngine.Material GetMaterial();
    public abstract UnityEngine.Sprite GetSprite();

    /// <summary>
    /// Stores every argument exactly as given, with no validation, so a negative price or a null
    /// name is kept unchanged.
    /// </summary>
    public PaintDefinition(string nameKey, int price, Currency currency, int blueprintsPrice, string materialName, string spriteName, bool isExtraContent = false)
    {
        this.nameKey = nameKey;
        this.Price = price;
        this.Currency = currency;
        this.BlueprintsPrice = blueprintsPrice;
        this.MaterialName = materialName;
        this.SpriteName = spriteName;
        this.IsExtraContent = isExtraContent;
    }

    public string GetName()
    {
        return LocalizationManager.GetText(this.nameKey);
    }

    public virtual int GetPrice()
    {
        return this.Price;
    }

    public virtual Currency GetCurrency()
    {
        return this.Currency;
    }

    public virtual int GetBlueprintsPrice()
    {
        return this.BlueprintsPrice;
    }
}
