/*
 * Records the colors of the TextMeshProUGUI children at Awake, so that ChangeTextColors can switch
 * all of them to ChangedTextColor and back.
 */
using UnityEngine;
using DoozyUI;
using TMPro;

public class TextColorChangePanel : MonoBehaviour {
    private TextMeshProUGUI[] text;
    private Color[] originalTextColors;

    [SerializeField]
    private Color ChangedTextColor;

    void Awake() {
        // Only texts present at Awake are recorded, and GetComponentsInChildren without arguments
        // skips inactive objects.
        text = GetComponentsInChildren<TextMeshProUGUI>();
        originalTextColors = new Color[text.Length];
        for (int i = 0; i < text.Length; i++) {
            originalTextColors[i] = text[i].color;
        }

    }
    public void ChangeTextColors(bool original) {
        ToggleText(original);
    }

    private void ToggleText(bool original) {
        for (int i = 0; i < text.Length && i < originalTextColors.Length; i++) {
            text[i].color = original? originalTextColors[i] : ChangedTextColor;
        }
    }
}
