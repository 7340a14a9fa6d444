/*
 * Rescales the panel once at Start by comparing its own aspect ratio with the main camera's, and
 * leaves it alone when the two match.
 */
using UnityEngine;

public class PanelAspectResizer : MonoBehaviour
{
    private void Start()
    {
        RectTransform rectTransform = base.GetComponent<RectTransform>();
        float aspect = rectTransform.rect.width/ rectTransform.rect.height;
        if (aspect > Camera.main.aspect)
        {
            float relativeAspect = aspect / Camera.main.aspect;
            // Example: a panel aspect of 2 on a camera aspect of 1.5 gives a relative aspect of
            // 1.333 and a factor of about 0.97, which is multiplied into the existing scale.
            float scaleFactor = 1.2932f / relativeAspect;
            rectTransform.localScale *= scaleFactor;
          
        }
        else if (aspect < Camera.main.aspect)
		{
            float relativeAspect = aspect / Camera.main.aspect;
            float scaleFactor = 1.0227f * relativeAspect;
            rectTransform.localScale *= scaleFactor;

        }
    }
}
