/*
 * Unity component whose GUI pass builds a right-aligned dark blue text style and a rectangle
 * covering the whole screen.
 */
using UnityEngine;

public class DebugText : MonoBehaviour
{
    void Update ()
    {
	
    }

    void OnGUI() {
        int w = Screen.width, h = Screen.height;
 
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h);
        style.alignment = TextAnchor.UpperRight;
        // Integer math scales the font with screen height, e.g. 1080 pixels high gives 2160 / 80 =
        // 27.
        style.fontSize = h * 2 / 80;
        style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
    }
}
