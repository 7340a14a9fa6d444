/*
 * Maps each supported language to its name key, short code and localization file name, and
 * converts between languages, codes and the device's system language. Any language or code not in
 * the table falls back to English.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguagesData
{
	/// <summary>
	/// Each entry holds the text key of the language's name, the code matched by
	/// GetLanguageFromCode and the localization file name.
	/// </summary>
	private static Dictionary<LanguageType, LanguageSpecs> DefinedLanguages = new Dictionary<LanguageType, LanguageSpecs>()
	{
		{ LanguageType.French, new LanguageSpecs("LANGUAGE_NAME_FRENCH", "fr", "french_csv")},
		{ LanguageType.German, new LanguageSpecs("LANGUAGE_NAME_GERMAN", "de", "german_csv")},
		{ LanguageType.Italian, new LanguageSpecs("LANGUAGE_NAME_ITALIAN", "it", "italian_csv")},
		{ LanguageType.Spanish, new LanguageSpecs("LANGUAGE_NAME_SPANISH", "es", "spanish_csv")},
		{ LanguageType.Russian, new LanguageSpecs("LANGUAGE_NAME_RUSSIAN", "ru", "russian_csv")},
		{ LanguageType.ChineseSimplified, new LanguageSpecs("LANGUAGE_NAME_CHINESE_SIMPLIFIED", "zh_hans", "simplified_chinese_csv")},
		{ LanguageType.English, new LanguageSpecs("LANGUAGE_NAME_ENGLISH", "en", "english_csv")},
		{ LanguageType.Portuguese, new LanguageSpecs("LANGUAGE_NAME_BRAZILIAN_PORTUGESE", "pt_BR", "brazilian_portugese_csv")},
		{ LanguageType.Indonesian, new LanguageSpecs("LANGUAGE_NAME_INDONESIAN", "id", "indonesian_csv")},
		{ LanguageType.Japanese, new LanguageSpecs("LANGUAGE_NAME_JAPANESE", "ja", "japanese_csv")},
		{ LanguageType.Korean, new LanguageSpecs("LANGUAGE_NAME_KOREAN", "ko", "korean_csv")}
	};

	/// <summary>
	/// Details about language specs like internal code name and localization file name
	/// </summary>
	public class LanguageSpecs
	{
		public string LanguageName;
		public string LanguageCode;
		public string LocalizationFileName;

		/// <summary>
		/// The dictionaryFileName argument is stored as LocalizationFileName.
		/// </summary>
		public LanguageSpecs(string languageName, string languageCode, string dictionaryFileName)
		{
			LanguageName = languageName;
			LanguageCode = languageCode;
			LocalizationFileName = dictionaryFileName;
		}
	}
		
	/// <summary>
	/// Languages missing from DefinedLanguages get the English specs instead, so the public getters
	/// never hit a missing key.
	/// </summary>
	private static LanguageSpecs GetLanguageSpecs(LanguageType language)
	{
		if (DefinedLanguages.ContainsKey(language))
		{
			return DefinedLanguages[language];
		}
		return DefinedLanguages[LanguageType.English];
	}
		
	public static string GetDictionaryFileName(LanguageType language)
	{
		return GetLanguageSpecs(language).LocalizationFileName;
	}
		
	/// <summary>
	/// Passes the name key, such as LANGUAGE_NAME_GERMAN, to LocalizationManager.GetText, so the
	/// shown name comes from the localization text rather than from this table.
	/// </summary>
	public static string GetLanguageLocalizedName(LanguageType language)
	{
		return LocalizationManager.GetText(GetLanguageSpecs(language).LanguageName);
	}
		
	public static string GetLanguageCode(LanguageType language)
	{
		return GetLanguageSpecs(language).LanguageCode;
	}

	/// <summary>
	/// Scans the table for an exact, case-sensitive match on the code: "pt_BR" gives Portuguese,
	/// while "pt_br", an unknown code or null gives English.
	/// </summary>
	public static LanguageType GetLanguageFromCode(string langCode)
	{
		if (langCode != null)
		{
			foreach (KeyValuePair<LanguageType, LanguageSpecs> kvp in DefinedLanguages)
			{
				var code = kvp.Value.LanguageCode;
				if (string.Compare(code, langCode) == 0)
				{
					return kvp.Key;
				}
			}
		}

		return LanguageType.English;
	}

	/// <summary>
	/// Both Chinese and ChineseSimplified map to simplified Chinese; any system language not
	/// listed, such as ChineseTraditional, falls back to English.
	/// </summary>
	public static LanguageType GetSystemLanguageType()
	{
		switch(Application.systemLanguage)
		{
			case SystemLanguage.German:
				return LanguageType.German;
			case SystemLanguage.Spanish:
				return LanguageType.Spanish;
			case SystemLanguage.French:
				return LanguageType.French;
			case SystemLanguage.Italian:
				return LanguageType.Italian;
			case SystemLanguage.Russian:
				return LanguageType.Russian;
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.Chinese:
				return LanguageType.ChineseSimplified;
			case SystemLanguage.Portuguese:
				return LanguageType.Portuguese;
			case SystemLanguage.Indonesian:
				return LanguageType.Indonesian;
			case SystemLanguage.Japanese:
				return LanguageType.Japanese;
			case SystemLanguage.Korean:
				return LanguageType.Korean;
			default:
				return LanguageType.English;
		}
	}
}
