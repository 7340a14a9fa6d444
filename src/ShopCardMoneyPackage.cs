/*
 * Premium shop card that trades diamonds for coins: the package's diamond price buys as many coins
 * as PremiumShopManager values them at the player's level.
 */
using UnityEngine;
using TMPro;

public class ShopCardMoneyPackage : ShopCard
{
    public TextMeshProUGUI CoinAmountText;

    /// <summary>
    /// Set by Refresh(CoinPackageListData). The getters and the purchase read it, so that overload
    /// must run first.
    /// </summary>
    private PremiumShopCoinPackage package;

    public void Refresh(CoinPackageListData data)
    {
        package = PremiumPackageDefinitions.GetCoinPackage(data.PackageType);
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (CoinAmountText != null)
        {
            CoinAmountText.text = GetCoinAmount().ToString();
        }
    }

    /// <summary>
    /// Recomputed from the player's current level on every refresh and purchase, not stored with
    /// the package.
    /// </summary>
    private int GetCoinAmount()
    {
        return PremiumShopManager.GetCoinValue(PlayerProfile.CurrentPlayer.Level, package.Price);
    }

    protected override bool TryToPurchase()
    {
        // The coin amount is taken before payment. Diamonds are paid first, and only on success
        // are the coins credited and both changes shown.
        int coins = GetCoinAmount();
        if (!PlayerProfile.CurrentPlayer.Pay(package.Price, Currency.Premium))
        {
            return false;
        }
        PlayerProfile.CurrentPlayer.ReceiveMoney(coins);
        UIController.Instance.PlayerReceivedPremiumMoney(-package.Price);
        UIController.Instance.PlayerReceivedMoney(coins);
        Refresh();
        return true;
    }

    protected override string GetName()
    {
        return package.Name;
    }

    protected override long GetPrice()
    {
        return package.Price;
    }

    protected override Currency GetCurrency()
    {
        return Currency.Premium;
    }

    protected override Sprite GetSprite()
    {
        return PremiumShopManager.GetCoinPackageSprite(package.PackageType);
    }
}
