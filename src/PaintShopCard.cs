/*
 * Drives one shop card cell for a single paint. Init stores a PaintShopCardData, and Refresh
 * copies its name, sprite, prices, buttons, backgrounds and offer timer into the UI. Button clicks
 * go back to the data object to buy, apply or preview, and after a buy or apply the whole card is
 * refreshed. FixedUpdate polls the data's selected state so the card changes its look when another
 * card becomes selected. Buying checks the currency and the blueprint stock together, and opens
 * advisor dialogs when something is short.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

public class PaintShopCard : EnhancedScrollerCellView
{
    [SerializeField]
    private TextMeshProUGUI cardNameText;

    [SerializeField]
    private TextMeshProUGUI limitedOfferText;

    [SerializeField]
    private GameObject pricePanel;

    [SerializeField]
    private TextMeshProUGUI cardPriceText;

    [SerializeField]
    private Image cardCurrencyImage;

    [SerializeField]
    private TextMeshProUGUI cardBlueprintsPriceText;

    [SerializeField]
    private GameObject blueprintsPrice;

    [SerializeField]
    private Image cardBackground;

    [SerializeField]
    private GameObject limitedOfferBg;

    [SerializeField]
    private GameObject selectedBg;

    [SerializeField]
    private Image cardImage;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Button applyButton;

    [SerializeField]
    private Button previewButton;

    /// <summary>
    /// Set by Init; FixedUpdate and every Refresh step read it, so a card must be initialised
    /// before it runs.
    /// </summary>
    private PaintShopCardData cardData;
    /// <summary>
    /// Selected state seen at the last refresh, compared each fixed step against the data to detect
    /// a change.
    /// </summary>
    private bool isSelected;

    // Init functions

    void Start()
    {
        if (buyButton != null)
        {
            buyButton.onClick.AddListener(ClickedBuy);
        }

        if (applyButton != null)
        {
            applyButton.onClick.AddListener(ClickedApply);
        }

        if (previewButton != null)
        {
            previewButton.onClick.AddListener(ClickedPreview);
        }
    }

    void FixedUpdate()
    {
        // Refresh if selected bg has changed.

        if (isSelected != cardData.IsSelected())
        {
            // Only the buttons and backgrounds depend on selection, so only those are redrawn;
            // storing the new state afterwards stops the redraw from repeating every step.
            RefreshButtons();
            RefreshCardBackground();
            isSelected = cardData.IsSelected();
        }
    }

    // Card functions

    public void Init(PaintShopCardData cardData)
    {
        this.cardData = cardData;
        Refresh();
    }

    private void ClickedBuy()
    {
        // Success plays a blip, while any failure, including one that opened a dialog, plays the
        // invalid placement sound.
        if (TryToPurchase())
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);

        }
        else
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.InvalidPlacement);
        }
    }

    private void ClickedApply()
    {
        Apply();
    }

    private void ClickedPreview()
    {
        cardData.SetPreview();
    }

    // Refresh

    public void Refresh()
    {
        RefreshCardName();
        RefreshCardImage();
        RefreshCardPrice();
        RefreshButtons();
        RefreshCardBackground();
        RefreshLimitedOfferText();
        // Caches selection so that FixedUpdate does not redraw straight after a full refresh.
        isSelected = cardData.IsSelected();
    }

    private void RefreshButtons()
    {
        bool isOwned = cardData.IsOwned();
        // Unowned paints show buy and preview, and apply appears only for an owned paint that is
        // not selected; for example, an owned and selected paint hides all three buttons.
        buyButton.gameObject.SetActive(!isOwned);
        previewButton.gameObject.SetActive(!isOwned);

        bool isSelected = cardData.IsSelected();
        applyButton.gameObject.SetActive(!isSelected && isOwned);
    }

    private void RefreshCardName()
    {
        string cardName = GetName();

        if (cardNameText != null)
        {
            cardNameText.text = cardName;
        }
    }

    private void RefreshCardImage()
    {
        if (cardImage != null)
        {
            cardImage.sprite = GetSprite();
        }
    }

    private void RefreshCardBackground()
    {
        // Selected

        if (selectedBg != null)
        {
            selectedBg.gameObject.SetActive(cardData.IsSelected());
        }

        // Limited offer

        if (limitedOfferBg != null)
        {
            // The limited offer background shows only for timed extra content that has not been
            // bought yet.
            bool timeActive = !cardData.IsOwned() && cardData.IsExtraContent();
            limitedOfferBg.SetActive(timeActive);
        }
    }

    private void RefreshLimitedOfferText()
    {
        if (limitedOfferText != null)
        {
            float time = cardData.GetRemainingContentTime();
            bool timeActive = time > 0;
            // Hides the timer's parent object when the time is zero or negative, such as the -1
            // the base data class returns for owned or regular paints.
            limitedOfferText.transform.parent.gameObject.SetActive(timeActive);

            if (timeActive)
            {
                string timeValue = StringUtil.GetTimeString(time, false);
                limitedOfferText.text = timeValue;
            }
        }
    }

    private void RefreshCardPrice()
    {
        bool isOwned = cardData.IsOwned();

        // Gold

        if (cardPriceText != null && pricePanel != null)
        {
            pricePanel.gameObject.SetActive(!isOwned);

            // A price of zero hides the panel even when the paint is not owned, so a free paint
            // shows no currency price.
            if (GetPrice() == 0)
            {
                pricePanel.gameObject.SetActive(false);
            }

            cardPriceText.text = GetPrice().ToString();
            // Regular currency uses the coin sprite, and any other currency uses the diamond
            // sprite.
            cardCurrencyImage.sprite = (GetCurrency() == Currency.Regular) ? ResourcesManager.Instance.CoinSprite : ResourcesManager.Instance.DiamondSprite;
        }

        // Blueprints

        if (cardBlueprintsPriceText != null && blueprintsPrice != null)
        {
            blueprintsPrice.gameObject.SetActive(!isOwned);

            if (GetBlueprintsPrice() == 0)
            {
                // Same rule for blueprints: a blueprint cost of zero hides that price.
                blueprintsPrice.gameObject.SetActive(false);
            }

            cardBlueprintsPriceText.text = GetBlueprintsPrice().ToString();
        }
    }

    // Getters

    private Currency GetCurrency()
    {
        return cardData.GetCurrency();
    }

    private string GetName()
    {
        return cardData.GetName();
    }

    private long GetPrice()
    {
        return cardData.GetPrice();
    }

    private int GetBlueprintsPrice()
    {
        return cardData.GetBlueprintsPrice();
    }

    private Sprite GetSprite()
    {
        return cardData.GetSprite();
    }

    // Button actions

    private bool TryToPurchase()
    {
        long purchasePrice = GetPrice();
        Currency purchaseCurrency = GetCurrency();

        // Both the currency and the blueprint stock must cover the cost before anything is taken;
        // for example, a cost of 3 blueprints with 2 in stock goes to the else branch.
        if (PlayerProfile.CurrentPlayer.CanPay(purchasePrice, purchaseCurrency) && GetBlueprintsPrice() <= Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint))
        {
            if (PlayerProfile.CurrentPlayer.Pay(purchasePrice, purchaseCurrency))
            {
                // Update UI for HUD units
                UIController.Instance.PlayerReceivedMoney(-purchasePrice, purchaseCurrency);
                // Blueprints are removed only after Pay succeeds; if Pay returns false, nothing is
                // removed and the method falls through to return false.
                Warehouse.PlayerWarehouse.RemoveItem(WarehouseItemType.Misc_Blueprint, GetBlueprintsPrice());

                Purchase();
                return true;
            }
        }
        else
        {
            // Being short on premium currency opens the missing currency dialog; every other
            // shortfall, including regular currency or blueprints, opens the missing resources
            // dialog.
            if (purchaseCurrency == Currency.Premium && !PlayerProfile.CurrentPlayer.CanPay(purchasePrice, purchaseCurrency))
            {
                GenericAdvisorDialog.Instance.ShowMissingCurrencyDialog(purchaseCurrency);
            }
            else
            {
                // The dialog receives the full blueprint cost and the full price, not just the
                // amount that is missing.
                Dictionary<WarehouseItemType, int> missingResources = new Dictionary<WarehouseItemType, int>
                {
                    { WarehouseItemType.Misc_Blueprint, GetBlueprintsPrice() },
                };

                // Callback given to the dialog; it calls only Purchase, which buys through the
                // data object and refreshes the card.
                System.Action purchaseWithResources = delegate { Purchase(); };
                GenericAdvisorDialog.Instance.ShowMissingResourcesDialog(purchasePrice, missingResources, purchaseWithResources, "Paint Shop", "PaintShopPurchase");
            }
        }

        return false;
    }

    private void Purchase()
    {
        // Refreshes after the data change so the price, buttons and backgrounds show the new owned
        // state.
        cardData.Purchase();
        Refresh();
    }

    private void Apply()
    {
        // Refresh re-reads selection and ownership, so the buttons and backgrounds reflect the
        // applied paint.
        cardData.Apply();
        Refresh();
    }
}
