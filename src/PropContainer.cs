/*
 * Saves a Prop's type, variation, stored money and filth alongside the item id and coordinates
 * handled by GridItemContainer, and rebuilds the prop in the hospital from them. Json.NET omits
 * variation, money and filth when they are 0.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Saved state of a prop in the corridors: type and model variation, place and facing, and the
/// money and filth it holds.
/// </summary>
[Serializable]
public class PropContainer : GridItemContainer {
    [JsonProperty("type")]
    public PropType PropType;
    [JsonProperty("variation", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int ModelVariation;
    [JsonProperty("stored_money", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int StoredMoney;
    [JsonProperty("stored_filth", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int StoredFilth;

    [JsonConstructor]
    public PropContainer () : base () {}

    public PropContainer (Prop prop) : base (prop) {
        if (prop == null) return;

        ItemId = prop.ItemId;
        PropType = prop.PropType;
        ModelVariation = prop.ModelVariation;
        StoredMoney = prop.StoredMoney;
        StoredFilth = prop.StoredFilth;
    }

    public Prop CreatePropFromContainer() {
        // Coords holds x and y first, and its third entry is cast back to ItemRotation for the
        // facing.
        Vector2 position = new Vector2(Coords[0], Coords[1]);
        Prop prop = Hospital.CreateProp(PropType, position, (ItemRotation) Coords[2], ModelVariation, ItemId);
        // These values are set after Hospital.CreateProp returns, so they replace whatever the new
        // prop started with.
        prop.StoredMoney = StoredMoney;
        prop.StoredFilth = StoredFilth;
        return prop;
    }
}
