// Groups of special symptoms; a treatment's distractors come from its group.
public enum SpecialSymptomGroup
{
    None,
    Head,
    Throat,
    Chest,
    Abdomen,
    Blood,
    Body
}
