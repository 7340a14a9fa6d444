/*
 * At start, replaces the image's sprite with the localized sprite for ArtCode, using the Image on
 * this object when none is assigned. The current sprite stays when no localized one is found.
 */
using UnityEngine.UI;
using UnityEngine;

public class LocalizedImage : MonoBehaviour {

    [SerializeField]
    private Image TargetImage;

    [SerializeField]
    private LocalizedArtCode ArtCode;

    private void Start() {
        if (TargetImage == null) {
            TargetImage = GetComponent<Image>();
        }
        Sprite localizedSprite = ArtLocalizationManager.GetLocalizedSprite(ArtCode);
        if(localizedSprite != null && TargetImage != null)
            TargetImage.sprite = localizedSprite;
    }
}
