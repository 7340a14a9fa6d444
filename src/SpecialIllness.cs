using System.Collections.Generic;

// An illness of a special patient: cured by a manual cure, in which treatments reveal its symptoms one by one.
public class SpecialIllness : Illness
{
    public List<SpecialSymptomType> SpecialSymptoms;

    public SpecialIllness(string name, string description, IllnessType type, int startingHealth, float healthLossTime,
                          float healthLossAmount, List<SpecialSymptomType> specialSymptoms)
        : base(name, description, type, startingHealth, healthLossTime, healthLossAmount, 0, null, null, IllnessClass.Special)
    {
        SpecialSymptoms = specialSymptoms;
    }

    public bool HasSymptom(SpecialSymptomType symptom)
    {
        return SpecialSymptoms.Contains(symptom);
    }
}
