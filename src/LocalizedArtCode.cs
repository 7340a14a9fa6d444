// Art that has a picture per language.
public enum LocalizedArtCode
{
    None,
    LevelUp,
    GreatJob,
    QuestComplete
}
