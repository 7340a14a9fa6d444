/*
 * Static helpers for formatting text. Durations become localized text with at most two units, and
 * premium costs become localized text with an optional inline diamond icon. Dictionaries and
 * Hamming distances are turned into debug-friendly output. Characters above ASCII are escaped as
 * backslash-u sequences and decoded back. Time and cost text comes from LocalizationManager keys
 * whose values are used as string.Format patterns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

public class StringUtil
{
    const string TIME_SECONDS_KEY = "TIME_SECONDS";
    const string TIME_MINUTES_KEY = "TIME_MINUTES";
    const string TIME_HOURS_KEY = "TIME_HOURS";
    const string TIME_DAYS_KEY = "TIME_DAYS";
    const string INSTANT_ACTION_KEY_FREE = "GENERIC_INFO_INSTANT_ACTION_FREE";
    const string INSTANT_ACTION_KEY_COST = "GENERIC_INFO_INSTANT_ACTION_COST";

    /// <summary>
    /// Keeps at most two adjacent units, largest first, and drops the second when it is zero;
    /// smaller units are cut off, not rounded. With addSecond, 3725 s becomes 3726 s = 1 h 2 min 6
    /// s, which is shown as hours and minutes only.
    /// </summary>
    public static string GetTimeString(float timeInSeconds, bool addSecond = true)
    {
        // Zero or negative times always show as zero seconds, without the added second.
        if (timeInSeconds <= 0)
        {
            return CreateTimeString(LocalizationManager.GetText(TIME_SECONDS_KEY), 0);
        }

        if (addSecond)
        {
            timeInSeconds++;
        }

        TimeSpan ts = TimeSpan.FromSeconds(timeInSeconds);
        // A day count with zero hours shows days alone, even if minutes remain.
        if (ts.Days > 0)
        {
            if (ts.Hours > 0)
            {
                return CreateTimeString(LocalizationManager.GetText(TIME_DAYS_KEY), ts.Days, 
                    LocalizationManager.GetText(TIME_HOURS_KEY), ts.Hours);
            }
            else
            {
                return CreateTimeString(LocalizationManager.GetText(TIME_DAYS_KEY), ts.Days);
            }
        }
        else if (ts.Hours > 0)
        {
            if (ts.Minutes > 0)
            {
                return CreateTimeString(LocalizationManager.GetText(TIME_HOURS_KEY), ts.Hours, 
                    LocalizationManager.GetText(TIME_MINUTES_KEY), ts.Minutes);
            }
            else
            {
                return CreateTimeString(LocalizationManager.GetText(TIME_HOURS_KEY), ts.Hours);
            }
        }
        else if (ts.Minutes > 0)
        {
            if (ts.Seconds > 0)
            {
                return CreateTimeString(LocalizationManager.GetText(TIME_MINUTES_KEY), ts.Minutes, 
                    LocalizationManager.GetText(TIME_SECONDS_KEY), ts.Seconds);
            }
            else
            {
                return CreateTimeString(LocalizationManager.GetText(TIME_MINUTES_KEY), ts.Minutes);
            }
        }
        else
        {
            return CreateTimeString(LocalizationManager.GetText(TIME_SECONDS_KEY), ts.Seconds);
        }
    }

    /// <summary>
    /// The placeholders are localized format strings filled at {0}. The second part is appended
    /// after a space only when placeholder2 is given and amount2 is not negative.
    /// </summary>
    static string CreateTimeString(string placeholder1, int amount1, string placeholder2 = null, int amount2 = -1)
    {
        string time1 = string.Format(placeholder1, amount1);
        string time2 = string.Empty;
        if (placeholder2 != null && amount2 >= 0)
        {
            time2 = " " + string.Format(placeholder2, amount2);
        }

        return time1 + time2;
    }

    #region Premium Currency

    public static string GetPremiumCostString(int cost, bool onlyCost = true, bool inlineDiamond = true)
    {
        // Only a cost of exactly zero counts as free; a negative cost is formatted like any other.
        if (cost == 0)
        {
            return LocalizationManager.GetText(INSTANT_ACTION_KEY_FREE);
        }

        // Without the inline diamond icon, a single space follows the number.
        string premiumLabel = inlineDiamond ? UIUtil.GetInlineIcon(UIUtil.IconType.Diamond) : " ";
        string costWithCurrency = string.Format("{0}{1}", cost, premiumLabel);

        // When onlyCost is false, the cost string is inserted into a localized sentence.
        if (!onlyCost)
        {
            string strCost = LocalizationManager.GetText(INSTANT_ACTION_KEY_COST);
            costWithCurrency = string.Format(strCost, costWithCurrency);
        }

        return costWithCurrency;
    }

    #endregion

    /// <summary>
    /// Displays a dictionary in a readable format.
    /// </summary>
    /// <param name="dict">Dictionary to print.</param>
    /// <returns>the dictionary key / value pairs</returns>
    public static string DictionaryToString(Dictionary<string, object> dict)
    {
        // The result starts with a newline and puts each key = value pair on its own line.
        string desc = "\n";

        foreach (string key in dict.Keys)
        {
            desc += key.ToString() + " = " + dict[key].ToString() + "\n";
        }

        return desc;
    }

    /// <summary>
    /// Gets the Hamming difference between two strings.
    /// </summary>
    /// <param name="a">String.</param>
    /// <param name="b">String.</param>
    /// <returns>Count</returns>
    public static int HammingDistance(string a, string b)
    {
        // Strings of different lengths give int.MaxValue instead of a count; "abc" and "abd" give
        // 1.
        if (a.Length != b.Length) { return int.MaxValue; }
        char[] aChars = a.ToCharArray();
        char[] bChars = b.ToCharArray();
        int count = 0;
        for (int i = 0; i < aChars.Length; i++)
        {
            if (aChars[i] != bChars[i])
            {
                count++;
            }
        }
        return count;
    }

    public static string EncodeNonAsciiCharacters(string value)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in value)
        {
            if (c > 127)
            {
                // This character is too big for ASCII
                string encodedValue = "\\u" + ((int)c).ToString("x4");
                sb.Append(encodedValue);
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    public static string DecodeEncodedNonAsciiCharacters(string value)
    {
        // Every backslash-u followed by four hex digits, in upper or lower case, is turned back
        // into its char. This includes such sequences that were in the text before encoding.
        return Regex.Replace(
            value,
            @"\\u(?<Value>[a-fA-F0-9]{4})",
            m =>
            {
                return ((char)int.Parse(m.Groups["Value"].Value, System.Globalization.NumberStyles.HexNumber)).ToString();
            });
    }
}
