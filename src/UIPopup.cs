/*
 * Scene singleton for the small info popup shown next to a tapped UI item (a room icon, a reward,
 * a quest's info button): it shows the text beside the item, above it or to its right, and hides
 * itself after a few seconds or when shown for another item.
 */
using TMPro;
using UnityEngine;

public class UIPopup : MonoBehaviour
{
    private static UIPopup instance;

    public static UIPopup Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIPopup>();
            }
            return instance;
        }
    }

    public RectTransform PopupPanel;
    public TextMeshProUGUI PopupText;
    public float ShowTime = 3f;

    private float hideTime;

    private bool IsShown
    {
        get { return PopupPanel.gameObject.activeSelf; }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        Hide();
    }

    private void Update()
    {
        if (IsShown && Time.realtimeSinceStartup >= hideTime)
        {
            Hide();
        }
    }

    /// <summary>
    /// Shows the text next to the target, on the given side. A width above zero sets the popup's
    /// width; zero keeps the width it has.
    /// </summary>
    public void ShowPopup(RectTransform target, string text, PopupDirection direction, float width = 0f)
    {
        PopupText.text = text;
        if (width > 0f)
        {
            PopupPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }

        // the popup's near edge sits on the target's far edge on that side
        Vector3 position = target.position;
        Vector3 scale = target.lossyScale;
        if (direction == PopupDirection.Up)
        {
            PopupPanel.pivot = new Vector2(0.5f, 0f);
            position.y += target.rect.yMax * scale.y;
        }
        else
        {
            PopupPanel.pivot = new Vector2(0f, 0.5f);
            position.x += target.rect.xMax * scale.x;
        }
        PopupPanel.position = position;

        PopupPanel.gameObject.SetActive(true);
        hideTime = Time.realtimeSinceStartup + ShowTime;
    }

    public void Hide()
    {
        PopupPanel.gameObject.SetActive(false);
    }
}
