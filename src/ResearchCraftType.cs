// The research recipes, one per crafted cure, in the order the research tree unlocks them.
public enum ResearchCraftType
{
    None,
    Research_BoosterTea,
    Research_Corticosteroids,
    Research_VitaminComplex,
    Research_Anaesthetic,
    Research_AdvancedAntibiotics,
    Research_Immunobooster,
    Research_BetaBlocker,
    Research_CaffeineExtract,
    Research_REMBoost,
    Research_Neurostimulant,
    Research_Diazepam,
    Research_ReinvigoratingElixir,
    Research_RehydrationElixir,
    Research_Omega3,
    Research_Aminoacids,
    Research_SuperAntibiotics,
    Research_CalciumBlockers
}
