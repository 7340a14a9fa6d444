/*
 * Premium shop card of a diamond package bought with real money through the app store: shows the
 * store's price, the diamonds it gives (more during a premium sale) and a sale badge. Buying
 * starts the store purchase; the diamonds come when the store reports it paid.
 */
using UnityEngine;
using TMPro;

public class ShopCardDiamondPackage : ShopCard
{
    public TextMeshProUGUI DiamondAmountText;
    public GameObject SalePanel;

    private PremiumShopDiamondPackage package;

    public void Refresh(DiamondPackageListData data)
    {
        package = PremiumPackageDefinitions.GetDiamondPackage(data.PackageType);
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (DiamondAmountText != null)
        {
            DiamondAmountText.text = PremiumSaleManager.Instance.GetPremiumPurchaseAmount(package.PackageType).ToString();
        }
        if (SalePanel != null)
        {
            SalePanel.SetActive(PremiumSaleManager.Instance.IsPackageAffectedByCurrentSale(package.PackageType));
        }
    }

    protected override void RefreshCardPrice()
    {
        if (cardPriceText != null)
        {
            cardPriceText.text = package.Price;
        }
    }

    protected override bool TryToPurchase()
    {
        UnityShopHandler.Instance.BuyConsumable(package.IapID);
        return true;
    }

    protected override string GetName()
    {
        return package.Name;
    }


    protected override Sprite GetSprite()
    {
        return PremiumShopManager.GetDiamondPackageSprite(package.PackageType);
    }
}
