// The languages the game is translated into; English is the fallback.
public enum LanguageType
{
    English,
    French,
    German,
    Italian,
    Spanish,
    Russian,
    ChineseSimplified,
    Portuguese,
    Indonesian,
    Japanese,
    Korean
}
