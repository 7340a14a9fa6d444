/*
 * Base for progress bars: subclasses define how a fill value is drawn, the min/max overload does
 * nothing unless it is overridden, and ChangeText skips a missing BarText.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class LoaderBar : MonoBehaviour {

    public TextMeshProUGUI BarText;

    public Image BarFillImage;

    public abstract void ChangeBarFill(float fill);

    public virtual void ChangeBarFill(float min, float max, bool reverse = false) { }

    public virtual void ChangeText(string text) {
        if (BarText != null) {
            BarText.text = text;
        }
    }

}
