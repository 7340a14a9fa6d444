/*
 * Static helpers that build rich-text strings (inline sprite tags and color tags), show or hide UI
 * elements by name, restart or pause tween animations, and turn hex color strings into Unity
 * colors.
 */
using DoozyUI;
using DG.Tweening;
using UnityEngine;
using System.Globalization;

public class UIUtil
{
    public enum IconType
    {
        /// <summary>
        /// The values after Skill continue from 5, so Charisma is 6 and Trophy is 14.
        /// </summary>
        Coin = 1,
        Diamond = 2,
        Star = 3,
        Heart = 4,
        Skill = 5,
        Charisma,
        Stamina,
        HappyFace,
        SadFace,
        RedCross,
        Clock,
        Energy,
        PlayVideo,
        Trophy
    }

    public static string GetInlineIcon(IconType type)
    {
        switch (type)
        {
            case IconType.Coin:
                return "<sprite name=\"coin\">";
            case IconType.Diamond:
                return "<sprite name=\"diamond\">";
            case IconType.Star:
                return "<sprite name=\"star\">";
            case IconType.Heart:
                return "<sprite name=\"heart\">";
            case IconType.Skill:
                return "<sprite name=\"skill\">";
            case IconType.Charisma:
                return "<sprite name=\"charisma\">";
            case IconType.Stamina:
                return "<sprite name=\"stamina\">";
            case IconType.HappyFace:
                return "<sprite name=\"happy_face\">";
            case IconType.SadFace:
                return "<sprite name=\"sad_face\">";
            case IconType.RedCross:
                return "<sprite name=\"red_cross\">";
            case IconType.Clock:
                return "<sprite name=\"clock\">";
            case IconType.Energy:
                return "<sprite name=\"energy\">";
            case IconType.PlayVideo:
                return "<sprite name=\"play\">";
            case IconType.Trophy:
                return "<sprite name=\"leagues_medal_icon\">";
            // Any value outside the enum, such as a cast 0, gives an empty string instead of a
            // tag.
            default:
                return string.Empty;
        }
    }

    public static string GetColoredText(string color, params string[] text)
    {
        if (text == null || color == null)
        {
            return string.Empty;
        }

        // The pieces are joined with no separator, so color red with a and b gives
        // <color=red>ab</color>.
        string testResult = string.Format("<color={0}>{1}</color>", color, string.Join(string.Empty, text));
        return testResult;
    }

    public static string GetMoneyBasedColoredText(long price, Currency currency)
    {
        string color;
        // White when the current player can pay the price in that currency, red otherwise.
        if (PlayerProfile.CurrentPlayer.CanPay(price, currency))
        {
            color = Constants.HexColorWhite;
        }
        else
        {
            color = Constants.HexColorRed;
        }

        return GetColoredText(color, price.ToString());
    }

    /// <summary>
    /// Only the sign of tier matters: negative gives red, zero white, positive green.
    /// </summary>
    public static string GetColorTier(int tier)
    {
        if (tier < 0)
        {
            return Constants.HexColorRed;
        }
        else if (tier == 0)
        {
            return Constants.HexColorWhite;
        }
        else
        {
            return Constants.HexColorGreen;
        }
    }

    // true == show, false == hide
    public static void ShowHideUiElement(UIElement element, bool show, bool instant = false)
    {
        if (element == null)
        {
            return;
        }

        ShowHideUiElement(element.elementName, show, instant);
    }

    public static void ShowHideUiElement(string elementName, bool show, bool instant = false)
    {
        if (elementName == null)
        {
            return;
        }

        if (show)
        {
            UIManager.ShowUiElement(elementName, instant);
        }
        else
        {
            UIManager.HideUiElement(elementName, instant, true);
        }
    }

    // true == start, false == pause
    public static void StartStopDoTweenAnim(DOTweenAnimation anim, bool start)
    {
        if (anim == null)
        {
            return;
        }
        // Rewinding first puts the tween back at its start, so starting always plays from the
        // beginning and stopping leaves it paused on its first frame.
        if (start)
        {
            anim.DORewind();
            anim.DORestart(false); //restarts the animation after the rewind, false = reset but don't play animation yet
            anim.DOPlay();
        }
        else
        {
            anim.DORewind();
            anim.DOPause();
        }
    }

    public static Color HexToColor(string hex)
    {
        if (hex.StartsWith("#"))
        {
            hex = hex.Remove(0, 1);
        }

        // Needs at least six hex digits after an optional #, and alpha is always 255. Extra digits
        // in a longer string are ignored, a shorter string makes Substring throw, and a non-hex
        // pair makes byte.Parse throw.
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

        return new Color32(r, g, b, 255);
    }
}
