/*
 * Display card for a single item. Init fills whichever image, name and banner fields are assigned,
 * activates the card, and makes a click show a popup with the item's name. SetMaterial gives the
 * background and the item image the same material.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SimpleItemDisplayCard : MonoBehaviour
{
    public Image CardImage;
    public TextMeshProUGUI CardName;
    public TextMeshProUGUI ShortCardName;
    public GameObject NewObjectBanner;
    public GameObject OneMoreBanner;
    public Image BgImage;
    public TextMeshProUGUI BannerNewText;

    /// <summary>
    /// Every field is optional; unassigned ones are skipped. The "new" banner text is localized on
    /// every call.
    /// </summary>
    public void Init(Sprite sprite, string name, string shortName, bool isNew, bool isOneMore)
    {
        
        if (CardImage != null)
        {
            CardImage.sprite = sprite;
        }
        if (CardName != null)
        {
            CardName.text = name;
        }
        if (ShortCardName != null)
        {
            ShortCardName.text = shortName;
        }
        if (BannerNewText != null)
        {
            BannerNewText.text = LocalizationManager.GetText("GENERIC_NEW_TEXT");
        }
        if (NewObjectBanner != null)
        {
            NewObjectBanner.SetActive(isNew);
        }
        if (OneMoreBanner != null)
        {
            OneMoreBanner.SetActive(isOneMore);
        }
        gameObject.SetActive(true);

        Button button = GetComponent<Button>();
        if (button != null)
        {
            // Removing earlier listeners keeps repeated Init calls on the same card from stacking
            // several popups on one click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate ()
            {
                // The popup opens above the card's RectTransform and shows the full name passed to
                // Init.
                UIPopup.Instance.ShowPopup(GetComponent<RectTransform>(), name, PopupDirection.Up, 0f);
            });
        }
    }

    public void SetMaterial(Material mat)
    {
        if (BgImage != null)
        {
            BgImage.material = mat;
        }

        if (CardImage != null)
        {
            CardImage.material = mat;
        }
    }
}
