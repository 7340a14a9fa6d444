/*
 * Premium shop card of a gift box: its price in coins or diamonds and how many the player holds.
 * Buying pays the price and adds the box to the player's gift boxes.
 */
using UnityEngine;
using TMPro;

public class ShopCardGiftBox : ShopCard
{
    public TextMeshProUGUI OwnedCountText;

    /// <summary>
    /// Set by Refresh(GiftBoxListData). Every getter and the purchase read it, so that overload
    /// must run before the base Refresh or a click; otherwise they use the enum's default.
    /// </summary>
    private GiftBoxType giftBoxType;

    public void Refresh(GiftBoxListData data)
    {
        giftBoxType = data.GiftBoxType;
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (OwnedCountText != null)
        {
            OwnedCountText.text = string.Format(LocalizationManager.GetText("ITEMS_YOUOWN_TEXT"), GiftManager.Instance.GetGiftBoxCount(giftBoxType));
        }
    }

    /// <summary>
    /// Payment comes first; if it fails, nothing changes and the card reports failure. On success
    /// the UI shows the price as a negative change, the box is added, and the card redraws so the
    /// owned count updates.
    /// </summary>
    protected override bool TryToPurchase()
    {
        int price = GetGiftBoxPrice();
        Currency currency = GetCurrency();
        if (!PlayerProfile.CurrentPlayer.Pay(price, currency))
        {
            return false;
        }
        UIController.Instance.PlayerReceivedMoney(-price, currency);
        GiftManager.Instance.AddGiftBox(giftBoxType);
        Refresh();
        return true;
    }

    private int GetGiftBoxPrice()
    {
        return GiftManager.GetGiftBoxPrice(giftBoxType);
    }

    protected override string GetName()
    {
        return GiftManager.GetGiftBoxName(giftBoxType);
    }

    protected override long GetPrice()
    {
        return GetGiftBoxPrice();
    }

    protected override Currency GetCurrency()
    {
        return GiftManager.GetGiftBoxCurrency(giftBoxType);
    }

    protected override Sprite GetSprite()
    {
        return GiftManager.GetGiftBoxSprite(giftBoxType);
    }

    protected override string GetInfoPopupText()
    {
        // The description and the chances text are shown on separate lines.
        return GiftManager.GetGiftBoxDescription(giftBoxType) + "\n" + GiftManager.GetGiftBoxChancesDesc(giftBoxType);
    }
}
