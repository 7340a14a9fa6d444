/*
 * Shows one gift box type's owned count, name and description, and shows an open button when any
 * are owned or a buy-more button when none are. Init sets the type and then refreshes. The click
 * handlers read the count again before acting, so a stale display cannot open an empty box or send
 * an owner to the shop.
 */
using UnityEngine;
using TMPro;
using DoozyUI;

public class GiftBoxListItem : MonoBehaviour {
    public GiftBoxType Ticket;
    public TextMeshProUGUI TicketCountText;
    public TextMeshProUGUI TicketDescriptionText;
    public TextMeshProUGUI TicketNameText;

    public GameObject ButtonOpen;
    public GameObject ButtonMore;

    public void Init(GiftBoxType ticket) {
        Ticket = ticket;
        Refresh();
    }

    public void Refresh() {
        RefreshTicketCount();
        RefreshTicketDescription();
        RefreshTicketName();
        RefreshButtons();
    }

    private void RefreshTicketCount() {
        int count = GiftManager.Instance.GetGiftBoxCount(Ticket);

        if (TicketCountText != null) {
            // The localized text is a format string, and its first placeholder receives the owned
            // count.
            TicketCountText.text = string.Format(LocalizationManager.GetText("ITEMS_YOUOWN_TEXT"), count);
        }
    }

    private void RefreshTicketDescription() {
        if (TicketDescriptionText != null) {
            string descriptionText = GiftManager.GetGiftBoxDescription(Ticket);
            TicketDescriptionText.text = descriptionText;
        }
    }

    private void RefreshTicketName() {
        if (TicketNameText != null) {
            string nameText = GiftManager.GetGiftBoxName(Ticket);
            TicketNameText.text = nameText;
        }
    }

    private void RefreshButtons() {
        int count = GiftManager.Instance.GetGiftBoxCount(Ticket);

        // Exactly one of the two buttons is active. Both references must be assigned, because
        // neither is null-checked.
        if (count > 0) {
            ButtonOpen.SetActive(true);
            ButtonMore.SetActive(false);
        } else {
            ButtonOpen.SetActive(false);
            ButtonMore.SetActive(true);
        }
    }

    public void OnClickOpen() {
        int count = GiftManager.Instance.GetGiftBoxCount(Ticket);

        if (count > 0) {
            UISingleton<GiftBoxUIController>.Instance.GiftBoxClicked(Ticket);
        }
    }

    public void OnClickMore() {
        int count = GiftManager.Instance.GetGiftBoxCount(Ticket);

        if (count <= 0) {
            // All UI is hidden before the shop flow starts.
            UIController.Instance.HideAllUIElements();
            UIController.Instance.ShopUIController.BuyMoreBoxesButtonClicked();
        }
    }
}
