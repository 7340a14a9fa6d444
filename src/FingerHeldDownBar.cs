/*
 * Small bar that fills while the player holds a finger down on a hospital item, full after
 * FullHoldTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FingerHeldDownBar : MonoBehaviour
{
    public Image BarFillImage;
    public float FullHoldTime = 1f;

    public void UpdateBar(float timeDown)
    {
        if (BarFillImage != null)
        {
            BarFillImage.fillAmount = Mathf.Clamp01(timeDown / FullHoldTime);
        }
    }
}
