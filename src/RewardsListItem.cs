/*
 * Shows one reward as a count, an icon and a name, hides itself when the count is zero, and on
 * click opens a popup above itself with the reward name. Awake fills any unassigned reference from
 * a direct child named item_count, item_name or icon.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RewardsListItem : MonoBehaviour {
    // Container Refs
    [SerializeField]
    private TextMeshProUGUI ItemCount;
    [SerializeField]
    private Image ItemImage;
    [SerializeField]
    private TextMeshProUGUI ItemName;

    private string rewardName;

    // Initialization
    private void Awake() {
        if (ItemCount == null) {
            Transform itemCount = transform.Find("item_count");
            if (itemCount != null) {
                ItemCount = itemCount.GetComponent<TextMeshProUGUI>();
            }
        }

        if (ItemName == null) {
            Transform item_name = transform.Find("item_name");
            if (item_name != null) {
                ItemName = item_name.GetComponent<TextMeshProUGUI>();
            }
        }

        if (ItemImage == null) {
            Transform icon = transform.Find("icon");
            if (icon != null) {
                ItemImage = icon.GetComponent<Image>();
            }
        }

        Button button = GetComponent<Button>();
        if (button != null) {
            // The listener reads rewardName at click time, so the popup shows the name from the
            // latest successful Refresh.
            button.onClick.AddListener(() => {
                UIPopup.Instance.ShowPopup(GetComponent<RectTransform>(), rewardName, PopupDirection.Up);
            });
        }
    }

    // Refreshers, called from outside to update this specific element
    public bool Refresh(int count, Sprite image, string name) {
        // A zero or negative count hides the item and returns false, leaving the earlier text and
        // name in place. A count of 3 shows "3" and returns true, which lets callers count the
        // visible rewards.
        if (count <= 0) {
            gameObject.SetActive(false);
            return false;
        }

        rewardName = name;
        RefreshItemCount(count);
        RefreshItemImage(image);
        RefreshItemName(name);
        gameObject.SetActive(true);
        return true;
    }

    private void RefreshItemCount(int count) {
        if (ItemCount != null) {
            string itemString = count.ToString();
            ItemCount.text = itemString;
        }
    }

    private void RefreshItemImage(Sprite sprite) {
        if (ItemImage != null) {
            ItemImage.sprite = sprite;
        }
    }

    private void RefreshItemName(string name) {
        if (ItemName != null) {
            ItemName.text = name;
        }
    }
}
