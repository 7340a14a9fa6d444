/*
 * Writes the game version code into the TMP_Text on this object at start.
 */
using UnityEngine;
using TMPro;

public class GameVersionLabel : MonoBehaviour {
    void Start()
    {
        TMP_Text theText = GetComponent<TMP_Text>();
        if (theText != null)
            theText.text = AppUtil.GetGameVersionCode();
    }
}
