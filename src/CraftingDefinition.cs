/*
 * Holds a fixed table of crafting recipes, keyed by research type, and answers lookups about them.
 * The static constructor first fills ResearchCraftDefinitions from the private recipe fields and
 * stamps each recipe with its key. It then prices every recipe by summing its ingredient prices
 * and writing that sum both to the recipe and to the price of the item the recipe produces. An
 * ingredient that is still priced at zero is priced first, by recursing into the recipe that
 * produces it. The public getters go through GetCraftRecipeDefinition, which logs and returns null
 * for unknown keys, and the per-level getters clamp any level above the last defined one to the
 * last entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Declares no instance members; all data sits in static fields that are filled the first time any
/// static member is touched.
/// </summary>
public class CraftingDefinition
{
    /// <summary>
    /// Base-tier recipe: all four ingredients are Booster_ items, so pricing it never recurses, and
    /// its price is two herbal teas plus two vitamins. It is the only recipe here whose level
    /// entries pass null instead of a research-requirement map. Its first level also passes null
    /// instead of an item map, so callers reading level data must handle null maps.
    /// </summary>
    private static readonly CraftingRecipe boosterTea = new CraftingRecipe(
        WarehouseItemType.Craft_BoosterTea,
        new List<WarehouseItemType>()
            {
                WarehouseItemType.Booster_HerbalTea,
                WarehouseItemType.Booster_HerbalTea,
                WarehouseItemType.Booster_Vitamins,
                WarehouseItemType.Booster_Vitamins
            },
            12,
        new List<CraftingRecipeLevelDefinition>()
            {
                new CraftingRecipeLevelDefinition(null, 250, null, 120),
                new CraftingRecipeLevelDefinition(null, 300, new Dictionary<WarehouseItemType, int>(){{ WarehouseItemType.Booster_HerbalTea, 4 }}, 180)
            }
    );
    
    /// <summary>
    /// One ingredient is Craft_BoosterTea, so pricing this recipe needs boosterTea priced first.
    /// With herbal tea at h, vitamins at v, antibiotics at a and painkillers at p, its value is 2a
    /// + p + (2h + 2v). The research map asks for Research_BoosterTea at 0 on the first level entry
    /// and at 1 on the second, the same pattern every gated recipe below follows.
    /// </summary>
    private static readonly CraftingRecipe corticosteroids = new CraftingRecipe(
        WarehouseItemType.Craft_Corticosteroids,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Booster_Antibiotics,
            WarehouseItemType.Booster_Antibiotics,
            WarehouseItemType.Booster_Painkillers,
            WarehouseItemType.Craft_BoosterTea,
        },
        13,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_BoosterTea, 0 }
                },
                350, new Dictionary<WarehouseItemType, int>(){{ WarehouseItemType.Booster_Vitamins, 1 }, { WarehouseItemType.Booster_Antibiotics, 2 }},
                300),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_BoosterTea, 1 }
                },
                420, new Dictionary<WarehouseItemType, int>(){{ WarehouseItemType.Booster_Vitamins, 2 }, { WarehouseItemType.Booster_Antibiotics, 3 }},
                600),
        }
    );

    /// <summary>
    /// All ingredients are Booster_ items, so it prices directly like boosterTea, but it is gated
    /// on Research_BoosterTea like corticosteroids. VitaminComplex and Corticosteroids then appear
    /// together as the prerequisite pair for the next tier.
    /// </summary>
    private static readonly CraftingRecipe vitaminComplex = new CraftingRecipe(
        WarehouseItemType.Craft_VitaminComplex,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Booster_HerbalTea,
            WarehouseItemType.Booster_Vitamins,
            WarehouseItemType.Booster_Vitamins,
            WarehouseItemType.Booster_Antibiotics,
        },
        12,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_BoosterTea, 0 }
                },
                300, new Dictionary<WarehouseItemType, int>(){{ WarehouseItemType.Booster_Vitamins, 2 }},
                180),
           new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_BoosterTea, 1 }
                },
                360, new Dictionary<WarehouseItemType, int>(){{ WarehouseItemType.Booster_Vitamins, 3 }},
                300)
        }
    );


    /// <summary>
    /// Contains Craft_BoosterTea, so its price includes boosterTea's. Its item maps list three
    /// entries per level, one of which is Booster_Painkillers, an item that also appears twice
    /// among the ingredients.
    /// </summary>
    private static readonly CraftingRecipe anaesthetic = new CraftingRecipe(
        WarehouseItemType.Craft_Anaesthetic,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Booster_Painkillers,
            WarehouseItemType.Booster_Painkillers,
            WarehouseItemType.Booster_Vitamins,
            WarehouseItemType.Craft_BoosterTea,
        },
        14,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    {ResearchCraftType.Research_VitaminComplex, 0 },
                    {ResearchCraftType.Research_Corticosteroids, 0 }
                },
                400, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_Syringe, 1 },
                    { WarehouseItemType.Booster_Painkillers, 2 },
                    { WarehouseItemType.Booster_Antidepressants, 2 }
                },
            600),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_VitaminComplex, 1 },
                    { ResearchCraftType.Research_Corticosteroids, 1 }
                },
                480, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_Syringe, 2 },
                    { WarehouseItemType.Booster_Painkillers, 3 },
                    { WarehouseItemType.Booster_Antidepressants, 3 }
                },
                900),
        }
    );

    /// <summary>
    /// Contains Craft_Corticosteroids, which itself contains Craft_BoosterTea. Pricing it from
    /// scratch can therefore recurse two recipes deep.
    /// </summary>
    private static readonly CraftingRecipe advancedAntibiotics = new CraftingRecipe(
        WarehouseItemType.Craft_AdvancedAntibiotics,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_Corticosteroids,
            WarehouseItemType.Booster_Antibiotics,
            WarehouseItemType.Booster_HerbalTea,
            WarehouseItemType.Booster_HerbalTea
        },
        15,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    {ResearchCraftType.Research_VitaminComplex, 0 },
                    {ResearchCraftType.Research_Corticosteroids, 0 }
                },
                500, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_Antibiotics, 3 },
                    { WarehouseItemType.Booster_Vitamins, 2 }
                },
            900),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_VitaminComplex, 1 },
                    { ResearchCraftType.Research_Corticosteroids, 1 }
                },
                600, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_Antibiotics, 4 },
                    { WarehouseItemType.Booster_Vitamins, 3 }
                },
                1200),
        }
    );

    /// <summary>
    /// Uses two crafted ingredients, Craft_BoosterTea and Craft_VitaminComplex, so both must be
    /// priced before its own sum is complete. Its level item maps also name Craft_VitaminComplex,
    /// so a crafted item can appear both as an ingredient and in a level's item map.
    /// </summary>
    private static readonly CraftingRecipe immunobooster = new CraftingRecipe(
        WarehouseItemType.Craft_Immunobooster,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_BoosterTea,
            WarehouseItemType.Booster_HerbalTea,
            WarehouseItemType.Booster_Vitamins,
            WarehouseItemType.Craft_VitaminComplex
        },
        15,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    {ResearchCraftType.Research_VitaminComplex, 0 },
                    {ResearchCraftType.Research_Corticosteroids, 0 }
                },
                600, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_Antibiotics, 2 },
                    { WarehouseItemType.Craft_VitaminComplex, 1 }
                },
            1200),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_VitaminComplex, 1 },
                    { ResearchCraftType.Research_Corticosteroids, 1 }
                },
                720, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_Antibiotics, 3 },
                    { WarehouseItemType.Craft_VitaminComplex, 2 }
                },
                1800),
        }
    );

    /// <summary>
    /// Depends on Craft_VitaminComplex for pricing. It is the first recipe gated on three research
    /// keys at once: Anaesthetic, AdvancedAntibiotics and Immunobooster.
    /// </summary>
    private static readonly CraftingRecipe betaBlocker = new CraftingRecipe(
        WarehouseItemType.Craft_BetaBlocker,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_VitaminComplex,
            WarehouseItemType.Booster_Vitamins,
            WarehouseItemType.Booster_Infusion,
            WarehouseItemType.Booster_BloodBag
        },
        16,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Anaesthetic, 0 },
                    { ResearchCraftType.Research_AdvancedAntibiotics, 0 },
                    { ResearchCraftType.Research_Immunobooster, 0 }
                },
                700, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_BloodBag, 2 },
                    { WarehouseItemType.Craft_Corticosteroids, 1 }
                },
            1800),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Anaesthetic, 1 },
                    { ResearchCraftType.Research_AdvancedAntibiotics, 1 },
                    { ResearchCraftType.Research_Immunobooster, 1 }
                },
                840, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_BloodBag, 3 },
                    { WarehouseItemType.Craft_Corticosteroids, 2 }
                },
                2400),
        }
    );

    /// <summary>
    /// Lists Craft_BoosterTea twice, so boosterTea's price is added twice. With the symbols above
    /// plus syringe s and antidepressants d, its value is s + d + 2(2h + 2v).
    /// </summary>
    private static readonly CraftingRecipe caffeineExtract = new CraftingRecipe(
        WarehouseItemType.Craft_CaffeineExtract,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Booster_Syringe,
            WarehouseItemType.Booster_Antidepressants,
            WarehouseItemType.Craft_BoosterTea,
            WarehouseItemType.Craft_BoosterTea
        },
        16,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Anaesthetic, 0 },
                    { ResearchCraftType.Research_AdvancedAntibiotics, 0 },
                    { ResearchCraftType.Research_Immunobooster, 0 }
                },
                800, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_Anaesthetic, 1 },
                    { WarehouseItemType.Craft_BoosterTea, 2 },
                },
            2400),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Anaesthetic, 1 },
                    { ResearchCraftType.Research_AdvancedAntibiotics, 1 },
                    { ResearchCraftType.Research_Immunobooster, 1 }
                },
                960, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_Anaesthetic, 2 },
                    { WarehouseItemType.Craft_BoosterTea, 3 },
                },
                3600),
        }
    );

    /// <summary>
    /// All four ingredients are Booster_ items, so pricing never recurses here even though its
    /// research gate matches betaBlocker's and caffeineExtract's.
    /// </summary>
    private static readonly CraftingRecipe remBooster = new CraftingRecipe(
        WarehouseItemType.Craft_REMBooster,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Booster_Antidepressants,
            WarehouseItemType.Booster_Antidepressants,
            WarehouseItemType.Booster_Infusion,
            WarehouseItemType.Booster_Syringe
        },
        17,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Anaesthetic, 0 },
                    { ResearchCraftType.Research_AdvancedAntibiotics, 0 },
                    { ResearchCraftType.Research_Immunobooster, 0 }
                },
                1000, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_HerbalTea, 2 },
                    { WarehouseItemType.Craft_Anaesthetic, 2 },
                },
            3600),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Anaesthetic, 1 },
                    { ResearchCraftType.Research_AdvancedAntibiotics, 1 },
                    { ResearchCraftType.Research_Immunobooster, 1 }
                },
                1200, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_HerbalTea, 3 },
                    { WarehouseItemType.Craft_Anaesthetic, 3 },
                },
                5400),
        }
    );
    
    /// <summary>
    /// Its chain runs neurostimulant to caffeineExtract to boosterTea, three recipes deep. It is
    /// gated on the trio REMBoost, CaffeineExtract and BetaBlocker, whose research keys are
    /// registered under those names in CreateItemDefinitions.
    /// </summary>
    private static readonly CraftingRecipe neurostimulant = new CraftingRecipe(
        WarehouseItemType.Craft_Neurostimulant,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_CaffeineExtract,
            WarehouseItemType.Craft_BoosterTea,
            WarehouseItemType.Booster_Vitamins,
            WarehouseItemType.Booster_Vitamins
        },
        17,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_REMBoost, 0 },
                    { ResearchCraftType.Research_CaffeineExtract, 0 },
                    { ResearchCraftType.Research_BetaBlocker, 0 }
                },
                1200, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_Immunobooster, 1 },
                    { WarehouseItemType.Booster_Infusion, 2 },
                },
            5400),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_REMBoost, 1 },
                    { ResearchCraftType.Research_CaffeineExtract, 1 },
                    { ResearchCraftType.Research_BetaBlocker, 1 }
                },
                1440, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_Immunobooster, 2 },
                    { WarehouseItemType.Booster_Infusion, 3 },
                },
                7200),
        }
    );

    /// <summary>
    /// Pricing recurses through Craft_Anaesthetic into boosterTea. Its gate is the same REMBoost,
    /// CaffeineExtract and BetaBlocker trio as neurostimulant.
    /// </summary>
    private static readonly CraftingRecipe diazepam = new CraftingRecipe(
        WarehouseItemType.Craft_Diazepam,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Booster_Antidepressants,
            WarehouseItemType.Booster_Antidepressants,
            WarehouseItemType.Craft_Anaesthetic,
            WarehouseItemType.Booster_HerbalTea,
        },
        18,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_REMBoost, 0 },
                    { ResearchCraftType.Research_CaffeineExtract, 0 },
                    { ResearchCraftType.Research_BetaBlocker, 0 }
                },
                1500, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_Anaesthetic, 1 },
                    { WarehouseItemType.Booster_Antidepressants, 2 },
                },
            7200),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_REMBoost, 1 },
                    { ResearchCraftType.Research_CaffeineExtract, 1 },
                    { ResearchCraftType.Research_BetaBlocker, 1 }
                },
                1800, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_Anaesthetic, 2 },
                    { WarehouseItemType.Booster_Antidepressants, 3 },
                },
                10800),
        }
    );

    /// <summary>
    /// Needs Craft_VitaminComplex and Craft_BoosterTea priced first. It is gated on only two keys,
    /// Diazepam and Neurostimulant, like the next two recipes.
    /// </summary>
    private static readonly CraftingRecipe reinvigoratingElixir = new CraftingRecipe(
        WarehouseItemType.Craft_ReinvigoratingElixir,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_VitaminComplex,
            WarehouseItemType.Craft_BoosterTea,
            WarehouseItemType.Booster_Antidepressants,
            WarehouseItemType.Booster_Infusion
        },
        18,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Diazepam, 0 },
                    { ResearchCraftType.Research_Neurostimulant, 0 },
                },
                2000, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_CaffeineExtract, 1 },
                    { WarehouseItemType.Craft_VitaminComplex, 1 },
                    { WarehouseItemType.Booster_BloodBag, 1 }
                },
                10800),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Diazepam, 1 },
                    { ResearchCraftType.Research_Neurostimulant, 1 },
                },
                2400, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_CaffeineExtract, 2 },
                    { WarehouseItemType.Craft_VitaminComplex, 2 },
                    { WarehouseItemType.Booster_BloodBag, 2 }
                },
                14400),
        }
    );

    /// <summary>
    /// Counts boosterTea's price twice, like caffeineExtract. Each level item map also asks for
    /// Craft_BoosterTea.
    /// </summary>
    private static readonly CraftingRecipe rehydrationElixir = new CraftingRecipe(
        WarehouseItemType.Craft_RehydrationElixir,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_BoosterTea,
            WarehouseItemType.Craft_BoosterTea,
            WarehouseItemType.Booster_Infusion,
            WarehouseItemType.Booster_BloodBag
        },
        20,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Diazepam, 0 },
                    { ResearchCraftType.Research_Neurostimulant, 0 },
                },
                2500, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_Infusion, 2 },
                    { WarehouseItemType.Booster_BloodBag, 1 },
                    { WarehouseItemType.Craft_BoosterTea, 1 }
                },
                14400),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Diazepam, 1 },
                    { ResearchCraftType.Research_Neurostimulant, 1 },
                },
                3000, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Booster_Infusion, 3 },
                    { WarehouseItemType.Booster_BloodBag, 2 },
                    { WarehouseItemType.Craft_BoosterTea, 2 }
                },
                21600),
        }
    );

    /// <summary>
    /// Pricing recurses through Craft_Immunobooster, which in turn needs boosterTea and
    /// vitaminComplex.
    /// </summary>
    private static readonly CraftingRecipe omega3 = new CraftingRecipe(
        WarehouseItemType.Craft_Omega3,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_Immunobooster,
            WarehouseItemType.Craft_BoosterTea,
            WarehouseItemType.Booster_BloodBag,
            WarehouseItemType.Booster_Syringe
        },
        20,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Diazepam, 0 },
                    { ResearchCraftType.Research_Neurostimulant, 0 },
                },
                3000, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_VitaminComplex, 2 },
                    { WarehouseItemType.Booster_Vitamins , 2 }
                },
                21600),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Diazepam, 1 },
                    { ResearchCraftType.Research_Neurostimulant, 1 },
                },
                3600, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_VitaminComplex, 3 },
                    { WarehouseItemType.Booster_Vitamins , 3 }
                },
                28800),
        }
    );

    /// <summary>
    /// Produces Craft_AminoAcids and is registered under Research_Aminoacids. The different
    /// spelling is what the lookups use, so both names must stay as they are. Craft_VitaminComplex
    /// appears twice among the ingredients, so its price is added twice.
    /// </summary>
    private static readonly CraftingRecipe aminoacidBooster = new CraftingRecipe(
        WarehouseItemType.Craft_AminoAcids,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_VitaminComplex,
            WarehouseItemType.Craft_VitaminComplex,
            WarehouseItemType.Booster_Antibiotics,
            WarehouseItemType.Booster_HerbalTea
        },
        21,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_ReinvigoratingElixir, 0 },
                    { ResearchCraftType.Research_RehydrationElixir, 0 },
                    { ResearchCraftType.Research_Omega3, 0 }
                },
                4000, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_Immunobooster, 1 },
                    { WarehouseItemType.Craft_VitaminComplex , 1 }
                },
                28800),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_ReinvigoratingElixir, 1 },
                    { ResearchCraftType.Research_RehydrationElixir, 1 },
                    { ResearchCraftType.Research_Omega3, 1 }
                },
                4800, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_Immunobooster, 2 },
                    { WarehouseItemType.Craft_VitaminComplex , 2 }
                },
                43200),
        }
    );

    /// <summary>
    /// Its chain runs superAntibiotics to advancedAntibiotics to corticosteroids to boosterTea.
    /// That is four recipes deep, the longest in this table.
    /// </summary>
    private static readonly CraftingRecipe superAntibiotics = new CraftingRecipe(
        WarehouseItemType.Craft_SuperAntibiotics,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_AdvancedAntibiotics,
            WarehouseItemType.Booster_Antibiotics,
            WarehouseItemType.Booster_BloodBag,
            WarehouseItemType.Booster_Syringe
        },
        22,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_ReinvigoratingElixir, 0 },
                    { ResearchCraftType.Research_RehydrationElixir, 0 },
                    { ResearchCraftType.Research_Omega3, 0 }
                },
                5000, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_AdvancedAntibiotics, 2 },
                    { WarehouseItemType.Booster_Antibiotics , 2 }
                },
                43200),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_ReinvigoratingElixir, 1 },
                    { ResearchCraftType.Research_RehydrationElixir, 1 },
                    { ResearchCraftType.Research_Omega3, 1 }
                },
                6000, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_AdvancedAntibiotics, 3 },
                    { WarehouseItemType.Booster_Antibiotics , 3 }
                },
                86400),
        }
    );

    /// <summary>
    /// Pricing recurses through Craft_BetaBlocker into vitaminComplex. Its research key,
    /// Research_CalciumBlockers, is not listed as a prerequisite by any recipe in this table.
    /// </summary>
    private static readonly CraftingRecipe calciumBlockers = new CraftingRecipe(
        WarehouseItemType.Craft_CalciumBlockers,
        new List<WarehouseItemType>()
        {
            WarehouseItemType.Craft_BetaBlocker,
            WarehouseItemType.Craft_VitaminComplex,
            WarehouseItemType.Booster_Painkillers,
            WarehouseItemType.Booster_Painkillers
        },
        25,
        new List<CraftingRecipeLevelDefinition>()
        {
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Aminoacids, 0 },
                    { ResearchCraftType.Research_SuperAntibiotics, 0 }
                },
                6000, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_ReinvigoratingElixir, 1 },
                    { WarehouseItemType.Booster_Infusion , 2 },
                    { WarehouseItemType.Craft_Corticosteroids , 1 }
                },
                86400),
            new CraftingRecipeLevelDefinition(
                new Dictionary<ResearchCraftType, int>
                {
                    { ResearchCraftType.Research_Aminoacids, 1 },
                    { ResearchCraftType.Research_SuperAntibiotics, 1 }
                },
                7200, new Dictionary<WarehouseItemType, int>(){
                    { WarehouseItemType.Craft_ReinvigoratingElixir, 2 },
                    { WarehouseItemType.Booster_Infusion , 3 },
                    { WarehouseItemType.Craft_Corticosteroids , 2 }
                },
                172800),
        }
    );

    /// <summary>
    /// Declared after the recipe fields and given no initializer, so it stays null until
    /// CreateItemDefinitions assigns it. Any static member access runs the static constructor
    /// first, so outside readers see it filled.
    /// </summary>
    public static Dictionary<ResearchCraftType, CraftingRecipe> ResearchCraftDefinitions;

    /// <summary>
    /// Runs once, before the first use of any static member. The field initializers above have
    /// already run by then, so every recipe object exists when the body starts.
    /// </summary>
    static CraftingDefinition()
    {
        // Must come first: pricing both iterates this dictionary and finds the recipes behind
        // crafted ingredients through it.
        CreateItemDefinitions();
        // Pricing writes item prices into WarehouseItemDefinition, so those definitions have to be
        // reachable at this point.
        CalculateRecipeFields();
    }

    /// <summary>
    /// Registers each recipe under its research key, then copies the key into the recipe so a
    /// recipe object can report which research it belongs to.
    /// </summary>
    private static void CreateItemDefinitions()
    {
        // The custom comparer compares keys with == and hashes them by their numeric value.
        ResearchCraftDefinitions = new Dictionary<ResearchCraftType, CraftingRecipe>(new ResearchCraftItemComparer());
        // Dictionary.Add throws ArgumentException on a repeated key, so each research type can be
        // registered once; seventeen are added here.
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_BoosterTea, boosterTea);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_VitaminComplex, vitaminComplex);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_Corticosteroids, corticosteroids);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_RehydrationElixir, rehydrationElixir);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_ReinvigoratingElixir, reinvigoratingElixir);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_REMBoost, remBooster);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_Aminoacids, aminoacidBooster);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_Omega3, omega3);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_Anaesthetic, anaesthetic);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_Immunobooster, immunobooster);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_Neurostimulant, neurostimulant);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_AdvancedAntibiotics, advancedAntibiotics);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_BetaBlocker, betaBlocker);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_Diazepam, diazepam);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_SuperAntibiotics, superAntibiotics);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_CalciumBlockers, calciumBlockers);
        ResearchCraftDefinitions.Add(ResearchCraftType.Research_CaffeineExtract, caffeineExtract);

        // Assigning a property on each value does not change the dictionary itself, so the
        // enumeration stays valid.
        foreach (var researchCraftDefinition in ResearchCraftDefinitions)
        {
            researchCraftDefinition.Value.RecipeType = researchCraftDefinition.Key;
        }
    }

    /// <summary>
    /// Public, so it can be run again. On a later call, crafted ingredients already have non-zero
    /// prices and are not recomputed first; each recipe reads whatever price its crafted
    /// ingredients hold at that moment, which depends on the enumeration order.
    /// </summary>
    public static void CalculateRecipeFields()
    {
        // Every recipe is priced once from this loop, even if an earlier recursive call already
        // priced it; with unchanged ingredient prices the second pass gives the same sum.
        foreach (var researchCraftDefinition in ResearchCraftDefinitions)
        {
            ResearchCraftType recipeType = researchCraftDefinition.Key;
            CalculateRecipeValue(recipeType);
        }
    }


    /// <summary>
    /// Sums the current prices of the recipe's ingredients, pricing any zero-priced crafted
    /// ingredient on demand first. It then stores the sum on the recipe and on the produced item.
    /// </summary>
    private static void CalculateRecipeValue(ResearchCraftType recipeType)
    {
        // Starts at zero and only ever adds, so a recipe whose ingredients all cost zero ends with
        // a value of zero.
        float recipeValue = 0;
        CraftingRecipe recipe = GetCraftRecipeDefinition(recipeType);
        // Walks the list by index, so repeated ingredients are each counted. Iterating reads the
        // list only and never modifies it.
        for (int i=0; i<recipe.Ingredients.Count; i++)
        {
            WarehouseItemType ingredientItem = recipe.Ingredients[i];
            float ingredientPrice = WarehouseItemDefinition.GetItemPrice(ingredientItem);
            // Exact float comparison: zero is treated as "not priced yet", and any other value,
            // however small, is used as is.
            if (ingredientPrice == 0f)
            {
                // the price is 0, can we craft it?
                ResearchCraftType craftType = GetItemCraftingRecipe(ingredientItem);
                // This relies on every zero-priced ingredient being the result of some registered
                // recipe. For any other item the key is None, GetCraftRecipeDefinition logs an
                // error and returns null, and the recursive call then has no recipe to read
                // Ingredients from.
                CalculateRecipeValue(craftType);
                // recalculate the ingredient price
                ingredientPrice = WarehouseItemDefinition.GetItemPrice(ingredientItem);
            }

            // A duplicated ingredient is added once per entry; caffeineExtract adds boosterTea's
            // value twice.
            recipeValue += ingredientPrice;
        }

        // Writing the produced item's price here is what lets later recipes see a non-zero price
        // and skip recursion for it.
        UpdateRecipe(recipe, recipeValue);
    }

    /// <summary>
    /// Keeps the recipe's Value and the produced item's Price equal, so GetRecipeValue and the
    /// warehouse price agree after pricing.
    /// </summary>
    private static void UpdateRecipe(CraftingRecipe recipe, float value)
    {
        recipe.Value = value;
        // also update the crafted item value
        WarehouseItemDefinition itemDefinition = WarehouseItemDefinition.GetItemDefinition(recipe.Result);
        // Overwrites any price the item definition held before, so a crafted item's price is
        // always the sum computed here after pricing.
        itemDefinition.Price = value;
    }

    /// <summary>
    /// Central lookup used by every getter below. An unknown key, including ResearchCraftType.None,
    /// is logged through Unity's Debug.LogError and yields null, which each caller checks.
    /// </summary>
    public static CraftingRecipe GetCraftRecipeDefinition(ResearchCraftType researchType)
    {
        if (ResearchCraftDefinitions.ContainsKey(researchType))
        {
            return ResearchCraftDefinitions[researchType];
        }

        // The message includes the key's enum name, which is what identifies the missing entry in
        // the log.
        Debug.LogError("No crafting (research) item definition for " + researchType);
        return null;
    }

    /// <summary>
    /// Returns -1 for an unknown recipe, 0 for a negative level or an empty level list, and the
    /// last entry's value for any level past the end.
    /// </summary>
    public static float GetRecipeUpgradeTime(ResearchCraftType itemType, int level)
    {
        CraftingRecipe craftDefinition = GetCraftRecipeDefinition(itemType);

        // Checked first, because the level checks below read RecipeLevelDefinitions from the
        // recipe.
        if (craftDefinition == null)
        {
            return -1f;
        }

        // Clamp example with the two-entry lists used here: level 0 reads index 0, level 1 reads
        // index 1, and level 5 also reads index 1. The Count > 0 test keeps an empty list out of
        // this branch, since index Count - 1 would then be -1.
        if (level >= craftDefinition.RecipeLevelDefinitions.Count && craftDefinition.RecipeLevelDefinitions.Count > 0)
        {
            // push last upgrade time on request level overflow
            return craftDefinition.RecipeLevelDefinitions[craftDefinition.RecipeLevelDefinitions.Count - 1].UpgradeTime;
        }
        else if (level < 0 || level >= craftDefinition.RecipeLevelDefinitions.Count)
        {
            // that level has no definition in that item
            return 0;
        }

        // Reached only when 0 <= level < Count, so the index is in range.
        return craftDefinition.RecipeLevelDefinitions[level].UpgradeTime;
    }

    /// <summary>
    /// Returns the recipe's Ingredients list, or null for an unknown key. Duplicates in the list
    /// mean more than one of that item is needed.
    /// </summary>
    public static List<WarehouseItemType> GetIngredients(ResearchCraftType craftType)
    {
        CraftingRecipe craftDefinition = GetCraftRecipeDefinition(craftType);
        if (craftDefinition == null)
        {
            return null;
        }

        return craftDefinition.Ingredients;
    }


    /// <summary>
    /// Same level clamping as GetRecipeUpgradeTime, but it returns null rather than 0 when there is
    /// no recipe, the level is negative, or the list is empty. The returned map itself may also be
    /// null, as in boosterTea's first level.
    /// </summary>
    public static Dictionary<WarehouseItemType, int> GetResearchUnlockIngredients(ResearchCraftType craftType, int level)
    {
        CraftingRecipe craftDefinition = GetCraftRecipeDefinition(craftType);
        if (craftDefinition == null)
        {
            return null;
        }

        // A level past the end reuses the last entry's map, so callers asking beyond the maximum
        // keep getting the final requirements.
        if (level >= craftDefinition.RecipeLevelDefinitions.Count && craftDefinition.RecipeLevelDefinitions.Count > 0)
        {
            return craftDefinition.RecipeLevelDefinitions[craftDefinition.RecipeLevelDefinitions.Count-1].UpgradeIngredients;
        }
        else if (level < 0 || level >= craftDefinition.RecipeLevelDefinitions.Count)
        {
            // Negative levels and empty level lists end here.
            return null;
        }

        return craftDefinition.RecipeLevelDefinitions[level].UpgradeIngredients;
    }

    /// <summary>
    /// Returns -1 as the sentinel for an unknown key. It takes no level, since UnlockLevel belongs
    /// to the recipe as a whole.
    /// </summary>
    public static int GetResearchUnlockLevel(ResearchCraftType craftType)
    {
        CraftingRecipe craftDefinition = GetCraftRecipeDefinition(craftType);
        if (craftDefinition == null)
        {
            return -1;
        }

        return craftDefinition.UnlockLevel;
    }

    /// <summary>
    /// Returns 0 for an unknown recipe, a negative level or an empty level list. A zero result
    /// therefore can't be told apart from an entry whose own value is zero.
    /// </summary>
    public static int GetResearchUnlockPrice(ResearchCraftType craftType, int level)
    {
        CraftingRecipe craftDefinition = GetCraftRecipeDefinition(craftType);
        if (craftDefinition == null)
        {
            return 0;
        }

        // Example: level 2 on a two-entry list returns index 1's value, the same as level 1.
        if (level >= craftDefinition.RecipeLevelDefinitions.Count && craftDefinition.RecipeLevelDefinitions.Count > 0)
        {
            return craftDefinition.RecipeLevelDefinitions[craftDefinition.RecipeLevelDefinitions.Count - 1].UpgradePrice;
        }
        else if (level < 0 || level >= craftDefinition.RecipeLevelDefinitions.Count)
        {
            return 0;
        }

        return craftDefinition.RecipeLevelDefinitions[level].UpgradePrice;
    }

    /// <summary>
    /// Reports the Value written by CalculateRecipeValue, or 0 for an unknown key. It is only
    /// meaningful after the static constructor has priced the recipes, which any call to this
    /// method guarantees.
    /// </summary>
    public static float GetRecipeValue(ResearchCraftType craftType)
    {
        CraftingRecipe craftDefinition = GetCraftRecipeDefinition(craftType);
        if (craftDefinition == null)
        {
            return 0;
        }

        // Equals the produced item's price as set by UpdateRecipe, unless a later call to
        // CalculateRecipeFields has changed either one.
        return craftDefinition.Value;
    }

    /// <summary>
    /// Same clamping as the other level getters. It returns null for an unknown recipe, a negative
    /// level or an empty list, and may also return a null map for entries that passed one, as
    /// boosterTea's do.
    /// </summary>
    public static Dictionary<ResearchCraftType,int> GetRecipeRequiredTechs(ResearchCraftType craftType, int level)
    {
        CraftingRecipe craftDefinition = GetCraftRecipeDefinition(craftType);

        if (craftDefinition == null)
        {
            return null;
        }

        // With the two-entry lists here, any level of 1 or more returns the requirements of index
        // 1.
        if (level >= craftDefinition.RecipeLevelDefinitions.Count && craftDefinition.RecipeLevelDefinitions.Count > 0)
        {
            return craftDefinition.RecipeLevelDefinitions[craftDefinition.RecipeLevelDefinitions.Count - 1].UpgradeRequiredTechLevels;
        }
        else if (level < 0 || level >= craftDefinition.RecipeLevelDefinitions.Count)
        {
            return null;
        }

        return craftDefinition.RecipeLevelDefinitions[level].UpgradeRequiredTechLevels;
    }

    /// <summary>
    /// Reverse lookup from a produced item to the research key of its recipe.
    /// </summary>
    public static ResearchCraftType GetItemCraftingRecipe(WarehouseItemType whItem)
    {
       // Linear scan over every entry. Each recipe here has a different Result, so at most one key
       // can match; with duplicates, the first one in enumeration order would win.
       foreach(var researchDef in ResearchCraftDefinitions)
        {
            CraftingRecipe def = researchDef.Value;
            if (def.Result == whItem)
            {
                return researchDef.Key;
            }
        }

        // None is the "not craftable" sentinel. Passing it on to GetCraftRecipeDefinition logs an
        // error, so callers test for it first, as IsItemCraftable does.
        return ResearchCraftType.None;
    }

    /// <summary>
    /// True exactly when some registered recipe produces the item, using the same scan as
    /// GetItemCraftingRecipe.
    /// </summary>
    public static bool IsItemCraftable(WarehouseItemType whItem)
    {
        if (GetItemCraftingRecipe(whItem) == ResearchCraftType.None)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the highest valid level index: 1 for the two-entry lists here, and -1 both for an
    /// unknown key and for an empty list.
    /// </summary>
    public static int GetMaxLevel(ResearchCraftType craftType)
    {
        CraftingRecipe craftingRecipe = GetCraftRecipeDefinition(craftType);
        if (craftingRecipe == null)
        {
            return -1;
        }

        // Levels above this value are still answered by the getters above, which clamp them to the
        // last entry.
        return craftingRecipe.RecipeLevelDefinitions.Count - 1;
    }

    /// <summary>
    /// Equality comparer passed to the research dictionary; it compares enum keys by value.
    /// </summary>
    public class ResearchCraftItemComparer : IEqualityComparer<ResearchCraftType>
    {
        /// <summary>
        /// Plain enum equality, so two keys match exactly when they are the same enum value.
        /// </summary>
        public bool Equals(ResearchCraftType x, ResearchCraftType y)
        {
            return (x == y);
        }

        /// <summary>
        /// Hashes by the enum's numeric value, so equal keys always hash equally, as Dictionary
        /// requires.
        /// </summary>
        public int GetHashCode(ResearchCraftType obj)
        {
            return (int)obj;
        }
    }
}
