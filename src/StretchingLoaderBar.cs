/*
 * Draws progress by resizing the fill image's width between minWidth and maxWidth.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StretchingLoaderBar : LoaderBar {

    /// <summary>
    /// A value of -1 means unset, and Awake then takes the width of the fill image's parent
    /// RectTransform.
    /// </summary>
    [SerializeField]
    private float maxWidth = -1;

    private float minWidth;

    private RectTransform barFillRect;

    private void Awake()
    {
        if (maxWidth == -1 && BarFillImage != null)
        {
            RectTransform mask = BarFillImage.transform.parent.GetComponent<RectTransform>();
            if (mask != null)
            {
                maxWidth = mask.sizeDelta.x;
            }
        }

        if (BarFillImage != null)
        {
            barFillRect = BarFillImage.GetComponent<RectTransform>();
        }
    }

    public override void ChangeBarFill(float fill) {
        if (barFillRect != null) {
            // Mathf.Lerp clamps fill to the range 0 to 1. With minWidth 0 and maxWidth 200, a fill
            // of 0.25 gives a width of 50.
            float width = Mathf.Lerp(minWidth, maxWidth, fill);
            Vector2 size = barFillRect.sizeDelta;
            size.x = width;
            barFillRect.sizeDelta = size;
        }

    }
}
