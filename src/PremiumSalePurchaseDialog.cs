/*
 * Fills a dialog showing what a player gets from a diamond package during a premium sale: base
 * diamonds, package image and name, plus bonus diamonds, blueprints, gift boxes and the first
 * bonus floor, outer wall and inner wall paint. Refresh reads each value from PremiumSaleManager,
 * passes it to the matching Refresh method, then shows the dialog's UIElement. Every label or
 * image reference is optional, and a missing one skips its part. Rows are hidden by deactivating
 * the parent object of their label or sprite, so each such field must sit inside its own row
 * object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DoozyUI;

public class PremiumSalePurchaseDialog : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI BaseDiamondsLabel = default(TextMeshProUGUI);

    /// <summary>
    /// Name and icon of the bought package; the base diamond label's parent acts as the row that
    /// the package amount toggles.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI PurchasedPackageName = default(TextMeshProUGUI);

    [SerializeField]
    private Image PurchasedPackageImage = default(Image);

    [SerializeField]
    private TextMeshProUGUI BonusDiamondsLabel = default(TextMeshProUGUI);

    [SerializeField]
    private TextMeshProUGUI BonusBlueprintsLabel = default(TextMeshProUGUI);

    [SerializeField]
    private TextMeshProUGUI BonusBoxesLabel = default(TextMeshProUGUI);

    [SerializeField]
    private TextMeshProUGUI BonusBoxesNameLabel = default(TextMeshProUGUI);

    /// <summary>
    /// The box sprite's parent is the row whose visibility follows the box type.
    /// </summary>
    [SerializeField]
    private Image BonusBoxesSprite = default(Image);

    [SerializeField]
    private TextMeshProUGUI BonusFloorsLabel = default(TextMeshProUGUI);

    [SerializeField]
    private Image BonusFloorsSprite = default(Image);

    [SerializeField]
    private TextMeshProUGUI BonusOuterWallsLabel = default(TextMeshProUGUI);

    [SerializeField]
    private Image BonusOuterWallsSprite = default(Image);

    [SerializeField]
    private TextMeshProUGUI BonusInnerWallsLabel = default(TextMeshProUGUI);

    [SerializeField]
    private Image BonusInnerWallsSprite = default(Image);

    // Should be used from the Toggle Visibility event in the UI element, instead of Show/Hide methods via the Start Method event
    public void Refresh(DiamondPackageType packageType)
    {
        // For a package outside the current sale nothing is refreshed and the dialog is not shown,
        // so any earlier content stays as it was.
        if (!PremiumSaleManager.Instance.IsPackageAffectedByCurrentSale(packageType))
        {
            return;
        }

        RefreshPurchasedPackageDetails(packageType);

        // Refresh the bonus blueprints
        int bonusBlueprintsCount = PremiumSaleManager.Instance.GetBonusSaleBlueprintsCount(packageType);
        RefreshBonusBlueprints(bonusBlueprintsCount);

        // Refresh the bonus diamonds
        int bonusDiamondsCount = PremiumSaleManager.Instance.GetBonusSaleDiamonds(packageType);
        RefreshBonusDiamonds(bonusDiamondsCount);

        // Refresh the bonus boxes
        int bonusBoxesAmount = PremiumSaleManager.Instance.GetBonusSaleBoxCount(packageType);
        GiftBoxType bonusBoxesType = PremiumSaleManager.Instance.GetBonusSaleBoxType(packageType);
        RefreshBonusBoxes(bonusBoxesType, bonusBoxesAmount);

        // Refresh the bonus floors
        FloorPaintType[] bonusFloors = PremiumSaleManager.Instance.GetBonusFloors(packageType);
        RefreshBonusFloors(bonusFloors);

        // Refresh the bonus outer walls
        OuterWallPaintType[] bonusWalls = PremiumSaleManager.Instance.GetBonusOuterWalls(packageType);
        RefreshBonusOuterWalls(bonusWalls);
        
        // Refresh the bonus inner walls
        InnerWallPaintType[] bonusInnerWalls = PremiumSaleManager.Instance.GetBonusInnerWalls(packageType);
        RefreshBonusInnerWalls(bonusInnerWalls);

        // Shown only after every row is filled, so the dialog does not appear with the previous
        // package's values.
        ToggleVisibility(true);
    }

    private void RefreshPurchasedPackageDetails(DiamondPackageType packageType)
    {
        // Refresh the diamonds amount
        if (BaseDiamondsLabel != null)
        {
            int amount = PremiumPackageDefinitions.GetDiamondPackage(packageType).DiamondValue;
            // The base diamond row is hidden when the package gives zero or fewer diamonds, but
            // the text is still written.
            BaseDiamondsLabel.transform.parent.gameObject.SetActive(amount > 0);

            BaseDiamondsLabel.text = amount.ToString();
        }

        // Refresh the package image
        if (PurchasedPackageImage != null)
        {
            Sprite packageSprite = ResourcesManager.Instance.GetDiamondPackageIcon(packageType);
            PurchasedPackageImage.sprite = packageSprite;
        }

        // Refresh the package name
        if (PurchasedPackageName != null)
        {
            string name = PremiumPackageDefinitions.GetDiamondPackage(packageType).Name;
            PurchasedPackageName.text = name;
        }
    }

    public void RefreshBonusDiamonds(int amount)
    {
        if (BonusDiamondsLabel == null)
        {
            return;
        }

        BonusDiamondsLabel.transform.parent.gameObject.SetActive(amount > 0);

        BonusDiamondsLabel.text = amount.ToString();
    }

    public void RefreshBonusBlueprints(int amount)
    {
        if (BonusBlueprintsLabel == null)
        {
            return;
        }

        BonusBlueprintsLabel.transform.parent.gameObject.SetActive(amount > 0);

        // Unlike bonus diamonds, the text is updated only for positive amounts, so a hidden row
        // keeps its previous number.
        if (amount > 0)
        {
            BonusBlueprintsLabel.text = amount.ToString();
        }
    }

    public void RefreshBonusBoxes(GiftBoxType boxType, int amount)
    {
        if (BonusBoxesSprite != null)
        {
            // Visibility is set twice, by box type through the sprite's parent and by amount
            // through the label's parent; if both share one parent, the amount test runs second
            // and decides.
            BonusBoxesSprite.transform.parent.gameObject.SetActive(boxType != GiftBoxType.NONE);
            BonusBoxesSprite.sprite = GiftManager.GetGiftBoxSprite(boxType);
        }
        if (BonusBoxesLabel != null)
        {
            BonusBoxesLabel.text = amount.ToString();
            BonusBoxesLabel.transform.parent.gameObject.SetActive(amount > 0);
        }
        if (BonusBoxesNameLabel != null)
        {
            BonusBoxesNameLabel.text = GiftManager.GetGiftBoxName(boxType);
        }
    }

    public void RefreshBonusFloors(FloorPaintType[] floors)
    {
        // A null or empty array hides the floor row; otherwise only the first floor is shown, with
        // its name and sprite taken from PaintDefinition.
        if (floors == null || floors.Length == 0)
        {
            if (BonusFloorsLabel != null)
            {
                BonusFloorsLabel.transform.parent.gameObject.SetActive(false);
            }
            return;
        }

        if (BonusFloorsLabel != null)
        {
            BonusFloorsLabel.transform.parent.gameObject.SetActive(true);
            BonusFloorsLabel.text = PaintDefinition.GetFloorDefinition(floors[0]).GetName();
        }
        if (BonusFloorsSprite != null)
        {
            BonusFloorsSprite.sprite = PaintDefinition.GetFloorDefinition(floors[0]).GetSprite();
        }
    }

    public void RefreshBonusOuterWalls(OuterWallPaintType[] walls)
    {
        // Same rule as floors: no walls hides the row, otherwise only walls[0] is displayed.
        if (walls == null || walls.Length == 0)
        {
            if (BonusOuterWallsLabel != null)
            {
                BonusOuterWallsLabel.transform.parent.gameObject.SetActive(false);
            }
            return;
        }

        if (BonusOuterWallsLabel != null)
        {
            BonusOuterWallsLabel.transform.parent.gameObject.SetActive(true);
            BonusOuterWallsLabel.text = PaintDefinition.GetOuterWallDefinition(walls[0]).GetName();           
        }
        if (BonusOuterWallsSprite != null)
        {
            BonusOuterWallsSprite.sprite = PaintDefinition.GetOuterWallDefinition(walls[0]).GetSprite();

        }
    }

    public void RefreshBonusInnerWalls(InnerWallPaintType[] walls)
    {
        // Inner walls follow the same first-element rule; the sprite is left as it was when the
        // row is hidden.
        if (walls == null || walls.Length == 0)
        {
            if (BonusInnerWallsLabel != null)
            {
                BonusInnerWallsLabel.transform.parent.gameObject.SetActive(false);
            }
            return;
        }

        if (BonusInnerWallsLabel != null)
        {
            BonusInnerWallsLabel.transform.parent.gameObject.SetActive(true);
            BonusInnerWallsLabel.text = PaintDefinition.GetInnerWallDefinition(walls[0]).GetName();
        }
        if (BonusInnerWallsSprite != null)
        {
            BonusInnerWallsSprite.sprite = PaintDefinition.GetInnerWallDefinition(walls[0]).GetSprite();

        }
    }

    public void ToggleVisibility(bool show)
    {
        // Looks up the UIElement on this GameObject on every call and passes it to UIUtil with the
        // requested state.
        UIElement uiElm = GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(uiElm, show, false);
    }

    /// <summary>
    /// Both handlers are empty, so calling OnShow or OnHide has no effect.
    /// </summary>
    public void OnShow()
    {
    }
    public void OnHide()
    {
    }
}
