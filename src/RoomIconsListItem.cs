/*
 * A room icon in a list that shows the room's icon and short name in one of three looks: neutral,
 * success, or grayed out. Both Refresh methods store the room type, which a click uses to show the
 * room's name in a popup above the item. Each Refresh also makes the item visible.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoomIconsListItem : MonoBehaviour
{
    public Image RegularBgImage;
    public Image SuccessBgImage;
    public Image RoomIcon;
    public Image CheckmarkIcon;

    public GrayoutPanel GrayoutPanel;

    public GameObject ArrowIndicator;
    public TextMeshProUGUI RoomShortName;

    RoomType roomType;

    private void Start()
    {
        var btn = GetComponent<Button>();

        if (btn != null)
        {
            // Clears listeners added from script before adding the click handler, so code
            // registers it only once.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(OnListItemClick);
        }
    }

    void OnListItemClick()
    {
        UIPopup.Instance.ShowPopup(GetComponent<RectTransform>(), RoomDefinition.GetRoomName(roomType), PopupDirection.Up, 0f);
    }

    public void RefreshNeutral(RoomType roomType)
    {
        this.roomType = roomType;

        RefreshBaseDetails(roomType);

        RefreshRoomAvailable(false);
        ToggleCheckMark(false);
        ToggleBackground(false);

        Show();
    }

    void RefreshBaseDetails(RoomType roomType)
    {
        //Update image
        if (RoomIcon != null)
        {
            var icon = RoomDefinition.GetRoomIcon(roomType);
            RoomIcon.sprite = icon;
        }

        //Update short name
        if (RoomShortName != null)
        {
            var shortname = RoomDefinition.GetRoomShortName(roomType);
            RoomShortName.text = shortname;
        }
    }

    public void RefreshWithStatus(RoomType roomType, bool success)
    {
        this.roomType = roomType;

        RefreshBaseDetails(roomType);

        //Update color
        if (success)
        {
            RefreshRoomAvailable(false);
            ToggleCheckMark(true);
            ToggleBackground(true);
        }
        else
        {
            RefreshRoomAvailable(true);
            ToggleCheckMark(false);
            ToggleBackground(false);
        }

        Show();
    }

    public void ToggleArrowIndicator(bool show)
    {
        if (ArrowIndicator != null)
        {
            ArrowIndicator.SetActive(show);
        }
    }

	void RefreshRoomAvailable(bool grayOut) {

        //Update gray overlay
		if (GrayoutPanel != null)
        {
            GrayoutPanel.ToggleGray(grayOut);
        }
    }

    void ToggleCheckMark(bool show)
    {
        if (CheckmarkIcon != null)
        {
            CheckmarkIcon.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// When both images are assigned, exactly one of the two backgrounds is visible.
    /// </summary>
    void ToggleBackground(bool success)
    {
        if (SuccessBgImage != null)
        {
            SuccessBgImage.gameObject.SetActive(success);
        }

        if (RegularBgImage != null)
        {
            RegularBgImage.gameObject.SetActive(!success);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClick()
    {

    }
}
