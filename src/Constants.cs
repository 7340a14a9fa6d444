/*
 * Shared read-only values: three vectors with only a Y component, a unit scale vector, and color
 * strings in hex form. InstantTimeDisplay passes some of these strings to UIUtil.GetColoredText.
 * The fields are static readonly rather than const, so each is set once when the type initializes,
 * and the Vector3 values are handed out by value.
 */
using UnityEngine;

public static class Constants
{
    // Rotations and scales
    public static readonly Vector3 Rotation180 = new Vector3(0, 180, 0);
    public static readonly Vector3 Rotation90 = new Vector3(0, 90, 0);
    public static readonly Vector3 Rotation90Neg = new Vector3(0, -90, 0);
    public static readonly Vector3 ScaleOne = new Vector3(1, 1, 1);

    // Colors
    public static readonly string HexColorWhite = "#FFFFFF";
    public static readonly string HexColorBlack = "#000000";
    public static readonly string HexColorYellow = "#FCE04EFF";
    public static readonly string HexColorRed = "#E10000FF";
    public static readonly string HexColorLightBlue
        = "#339ECFFF";
    public static readonly string HexColorGreen = "#79F731FF";
    public static readonly string HexColorLightGreen = "#B3F03DFF";
    public static readonly string HexColorDarkGreen = "#6DA500FF";
    public static readonly string HexColorPurple = "#CA05BCFF";
    public static readonly string HexColorLightGold = "#F1C232";
    public static readonly string HexColorDarkGrey = "#444040FF";
}
