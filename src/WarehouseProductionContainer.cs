using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for warehouse production.
/// </summary>
public class WarehouseProductionContainer
{
    /// <summary>
    /// The containers of all the warehouse production slots.
    /// </summary>
    [JsonProperty("crafting_slots")]
    public List<WarehouseProductionSlotContainer> CraftingSlots;

    /// <summary>
    /// Constructors.
    /// </summary>
    #region Constructors
    [JsonConstructor]
    public WarehouseProductionContainer()
    { }

    /// <summary>
    /// Initializes the properties for warehouse production.
    /// </summary>
    public WarehouseProductionContainer(WarehouseProductionComponent production)
    {
        CraftingSlots = new List<WarehouseProductionSlotContainer>();

        List<WarehouseProductionSlot> slots = production.ProductionSlots;
        for (int i = 0; i < slots.Count; i++)
        {
            WarehouseProductionSlotContainer scontainer = new WarehouseProductionSlotContainer(slots[i]);
            CraftingSlots.Add(scontainer);
        }
    }
    #endregion //Constructors

    /// <summary>
    /// Sets the production according to the containers data.
    /// </summary>
    public void InitCrafting(WarehouseProductionComponent production)
    {
        if (CraftingSlots != null)
        {
            for (int i = 0; i < CraftingSlots.Count; i++)
            {
                List<WarehouseProductionSlot> pSlots = production.ProductionSlots;

                //Set existing ones.
                if (i < pSlots.Count)
                {
                    WarehouseProductionSlot pSlot = pSlots[i];
                    CraftingSlots[i].InitSlot(pSlot);
                }
                else //Make new ones.
                {
                    WarehouseProductionSlot pSlot = new WarehouseProductionSlot();
                    pSlots.Add(pSlot);
                    CraftingSlots[i].InitSlot(pSlot);
                }
            }
        }
    }
}
