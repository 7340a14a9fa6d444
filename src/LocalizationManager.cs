/*
 * Loads a translation file for one language from Unity Resources into a static key-to-text table
 * and answers text lookups from it. LoadSavedLanguage reads the stored language code, or falls
 * back to the device language, and passes it to LoadLanguage. LoadLanguage assigns
 * CurrentLanguage, whose setter stores the code through PlayerPrefsManager. It then reads the file
 * line by line, skips comment lines and hands each line to parseLine, which fills the shared
 * table. GetText needs a load to have run first; otherwise it logs an error and returns the key
 * wrapped in @ signs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

// Project specific localization manager. It handles loading and querying localized strings associated with keys.

public class LocalizationManager
{
    /// <summary>
    /// Shared key-to-text table. It is null until the first successful LoadLanguage, and each later
    /// load clears and refills it.
    /// </summary>
    static Hashtable textTable;
    private static LanguageType currentLanguage;

    public static LanguageType CurrentLanguage
    {
        get { return currentLanguage; }
        set
        {
            currentLanguage = value;
            // anytime we set Language, we save it!
            SaveCurrentLanguage();
        }
    }
    public static void LoadSavedLanguage()
    {
        LanguageType savedLanguage = LoadCurrentLanguage();
        LoadLanguage(savedLanguage);
    }
    public static bool LoadLanguage(LanguageType language)
    {
        // This is set before the file lookup, so the language is stored even when the load below
        // returns false.
        CurrentLanguage = language;

        string fileName = LanguagesData.GetDictionaryFileName(language);
        string filePath = "Localization/" + fileName;

        // Resources.Load returns null when no asset with this path exists under a Resources
        // folder; the table is then left as it was.
        TextAsset textAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
        if (textAsset == null)
        {
            Debug.LogError(filePath + " file not found.");
            return false;
        }

        if (textTable == null)
        {
            textTable = new Hashtable();
        }
        // Clearing instead of merging means keys that are absent from the new file are no longer
        // found.
        textTable.Clear();

        // iterate over each line in the dictionary
        using (StringReader reader = new StringReader(textAsset.text))
        {
            string line;
            int lineIndex = 0;
            while ((line = reader.ReadLine()) != null)
            {
                lineIndex++;

                // ignore comment lines
                if (line.StartsWith("//"))
                {
                    continue;
                }

                // parse line and add it in HashTable
                parseLine(line, lineIndex);
            }
        }

        return true;
    }
    private static void parseLine(string line, int lineIndex)
    {
        if (line == null || line.Length == 0)
            return;

        // Unescaping runs before splitting, so sequences such as \n in the file become real
        // characters in the stored text.
        line = Regex.Unescape(line);

        string[] comma = new string[1];
        comma[0] = "\",\"";

        // The expected line format is "KEY","Text". Splitting on the three characters "," gives
        // the parts "KEY and Text".
        string[] keyValue = line.Split(comma, StringSplitOptions.None);

        if (keyValue.Length < 2)
        {
            Debug.LogError("Error while parsing translation line #" + lineIndex + ": " + line);
            return;
        }

        // Drops the leading quote from the first part and keeps the rest, so "KEY becomes KEY.
        string key = keyValue[0].Substring(1, keyValue[0].Length - 1);
        string value = keyValue[1];

        if (keyValue.Length == 2)
        {
            // With exactly two parts the trailing quote is removed, so Text" becomes Text.
            value = value.Substring(0, value.Length - 1);
        }

        // Hashtable.Add throws on a repeated key, so each key must appear only once per file.
        textTable.Add(key, value);
    }
    public static bool IsLanguageLoaded()
    {
        return (textTable != null);
    }

    public static string GetText(string key)
    {

        // In testing mode every key is returned unchanged, so tests never depend on a loaded file.
        if (key == string.Empty || HossimSettings.IsTesting)
        {
            //If user didn't specify text entry
            return key;
        }

        if (!IsLanguageLoaded())
        {
            Debug.LogError("Cannot return localized string, language not loaded yet!");
            return "@" + key + "@";
        }

        if (textTable.ContainsKey(key))
        {
            return (string)textTable[key];
        }
        else
        {
            // Missing keys come back as @KEY@ so they stand out on screen.
            return "@" + key + "@";
        }
    }

    public static bool DoesKeyExist(string key)
    {
        if (textTable == null || key == null)
        {
            return false;
        }
        else
        {
            return textTable.ContainsKey(key);
        }
    }

    public static string[] GetAllLocalizationKeys()
    {
        if (textTable == null)
        {
            // Loads English when nothing is loaded yet; through the setter, this also saves
            // English as the current language.
            LoadLanguage(LanguageType.English);
        }

        string[] keys = new string[textTable.Count];
        int index = 0;
        foreach (string x in textTable.Keys)
        {
            keys[index++] = x;
        }
        return keys;
    }

    static string MakeTextIntoDashes(string text)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            sb.Append("-");
        }
        return sb.ToString();
    }

    public static string GetTutorialTextKey(int tutorialId, int frameId)
    {
        Dictionary<int, List<string>> tutorialKeys = LocalizationKeys.TutorialKeys;

        // Returns the key for the given frame only when the tutorial is known and the frame index
        // is in range. Otherwise it logs and returns null, which callers must handle.
        if (tutorialKeys.ContainsKey(tutorialId))
        {
            List<string> frameKeys = tutorialKeys[tutorialId];

            if ((frameId >= 0) && (frameId < frameKeys.Count))
            {
                return frameKeys[frameId];
            }
        }

        Debug.LogError(string.Format("Couldn't find localization key for tutorial {0}, frame {1}", tutorialId, frameId));
        return null; // key not found

    }

    public static string GetCurrentLanguageCode()
    {
        return LanguagesData.GetLanguageCode(LocalizationManager.CurrentLanguage);
    }

    #region Language Persistency

    private static LanguageType LoadCurrentLanguage()
    {
        // load it from PlayerPrefs:
        string savedLanguageCode = PlayerPrefsManager.GetLanguage();

        // if a language was never set (new player), or on the Editor:
        if (savedLanguageCode == null)
        {
            // try to load it on device:
            return LanguagesData.GetSystemLanguageType();
        }
        else
        {
            return LanguagesData.GetLanguageFromCode(savedLanguageCode);
        }
    }
    /// <summary>
    /// Called from the CurrentLanguage setter on every assignment, even when the value is
    /// unchanged.
    /// </summary>
    private static void SaveCurrentLanguage()
    {
        string langCode = LanguagesData.GetLanguageCode(CurrentLanguage);
        PlayerPrefsManager.SetLanguage(langCode);
    }

    #endregion
}
