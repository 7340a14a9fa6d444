/*
 * Fills one prop shop card from the static prop definitions, for the type and variation given to
 * Init. Init stores the pair and calls Refresh. Refresh runs the base card refresh and then
 * updates the happiness panel, the coin or diamond icon, and the limited-time panel. The base
 * class reaches the prop data through the overridden getters for name, price, icon, currency, info
 * text and lock state. TryToPurchase asks the game controller to buy the prop; on failure it shows
 * either a level message or the missing-currency dialog.
 */
using System.Text;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

// ShopCardProp holds all the references to the GameObjects that make up a shop item card in the props list

public class ShopCardProp : ShopCard
{
    /// <summary>
    /// Set only through Init; the scroller reuses cells, so these change whenever the cell is given
    /// a new row.
    /// </summary>
    PropType PropType;
    int Variation;

    // Additional elements
    public GameObject HappinessPanel;
    public TextMeshProUGUI PropHappinessText;
    public GameObject NoEffectsPanel;
    public GameObject ExtraContentPanel;
    public TextMeshProUGUI ExtraContentText;
    public Image CurrencyImage;

    public void Init(PropType type, int modelVariation)
    {
        PropType = type;
        Variation = modelVariation;
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        RefreshHappinessPanel();
        RefreshPrice();
        RefreshExtraContentPanel();
    }

    void RefreshPrice()
    {
        // Currency image is not in the normal layout, so we need to manage it
        Sprite currencySprite = ResourcesManager.Instance.CoinSprite;
        // Any currency other than premium keeps the coin sprite.
        if (GetCurrency() == Currency.Premium)
        {
            currencySprite = ResourcesManager.Instance.DiamondSprite;
        }

        if (CurrencyImage != null)
        {
            CurrencyImage.sprite = currencySprite;
        }
    }

    protected override string GetLockedText()
    {
        if (!IsLocked())
        {
            return string.Empty;
        }
        int unlockLevel = PropDefinition.GetPropUnlockLevel(PropType, Variation);
        // The stored unlock level is converted with GetUserDisplayLevel before it is shown, so the
        // message uses the display level.
        unlockLevel = PlayerProfile.GetUserDisplayLevel(unlockLevel);
        string lockedText = string.Format(LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL"), unlockLevel.ToString());
        return lockedText;
    }

    void RefreshHappinessPanel()
    {
        if (HappinessPanel == null || PropHappinessText == null || NoEffectsPanel == null)
        {
            return;
        }

        int averageHappinessChange = PropDefinition.GetPropHappinessOnUseValue(PropType, Variation);
        // The text is written only for a gain, so a hidden panel keeps whatever it showed last.
        if (averageHappinessChange > 0)
        {
            PropHappinessText.text = "+" + averageHappinessChange.ToString();
        }

        // Only show the happiness panel if there's a happiness gain, else show text that there's no gain
        HappinessPanel.gameObject.SetActive(averageHappinessChange > 0);
        // A negative value hides both panels, since neither the gain case nor the zero case
        // matches; a value of 0 shows only the no-effects panel.
        NoEffectsPanel.SetActive(averageHappinessChange == 0);
    }

    void RefreshExtraContentPanel()
    {
        if (ExtraContentPanel == null)
        {
            return;
        }

        // Only refresh if this content is extra content
        bool isExtraContent = PropDefinition.GetIsPropExtraContent(PropType, Variation);
        ExtraContentPanel.SetActive(isExtraContent);
        if (!isExtraContent)
        {
            return;
        }

        // We're using limited time, so we need to check whether this prop is available right now
        string timeText = LocalizationManager.GetText("UI_SHOP_LIMITED_TIME_OFFER_TEXT");
        float timeLeft = TimedContentManager.Instance.GetMaxRemainingPropTime(PropType, Variation);
        // An extra-content prop whose remaining time is 0 gets no panel, even though the SetActive
        // call above showed it.
        if (timeLeft == 0)
        {
            ExtraContentPanel.SetActive(false);
            return;
        }

        // All checks completed, show the content availability panel
        string finalTimeText = string.Format(timeText, StringUtil.GetTimeString(timeLeft, true));
        ExtraContentText.text = finalTimeText;
    }

    protected override bool TryToPurchase()
    {
        bool canBuy = GameController.Instance.BuyNewProp(PropType, Variation);
        if (canBuy)
        {
            // Buy succesful!
            UIController.Instance.UpdateUIState();
        }
        else
        {
            int unlockLevel = PropDefinition.GetPropUnlockLevel(PropType, Variation);
            // A failed purchase is treated as a level problem when the player is below the unlock
            // level, and as missing currency in every other case.
            if (PlayerProfile.CurrentPlayer.Level < unlockLevel)
            {
                // Level not high enough
                int displayLevel = PlayerProfile.GetUserDisplayLevel(unlockLevel);
                string text = string.Format(LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL"), displayLevel);
                UIController.Instance.ShowInfoMessage(text);
            }
            else
            {
                // Missing currency
                GenericAdvisorDialog.Instance.ShowMissingCurrencyDialog(GetCurrency());
            }
        }
        // True only when the controller accepted the purchase; the UI state is refreshed only in
        // that case.
        return canBuy;
    }

    protected override string GetName()
    {
        string name = PropDefinition.GetPropName(PropType, Variation);
        return name;
    }

    protected override long GetPrice()
    {
        return PropDefinition.GetPropPrice(PropType, Variation);
    }

    protected override Sprite GetSprite()
    {
        return PropDefinition.GetPropIcon(PropType, Variation);
    }

    protected override Currency GetCurrency()
    {
        return PropDefinition.GetPropCurrency(PropType, Variation);
    }

    protected override string GetInfoPopupText()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(PropDefinition.GetPropDescription(PropType, Variation));

        // Each positive walk modifier adds one line after the description, so a prop with both
        // modifiers gets the description plus two lines. These are the same texts PropEffectsPanel
        // shows in its bubble.
        int healthModifier = PropDefinition.GetPropHealthLossWalkModifier(PropType, Variation);
        if (healthModifier > 0)
        {
            builder.Append("\n");
            builder.Append(LocalizationManager.GetText("PROP_EFFECT_REDUCESHEALTHLOSS_TEXT"));
        }

        int happinessModifier = PropDefinition.GetPropHappinessWalkModifier(PropType, Variation);
        if (happinessModifier > 0)
        {
            builder.Append("\n");
            builder.Append(LocalizationManager.GetText("PROP_EFFECT_REDUCESHAPPINESSLOSS_TEXT"));
        }

        return builder.ToString();
    }

    protected override bool IsLocked()
    {
        // Locked only below the unlock level: a level 4 player sees a level 5 prop locked, and at
        // level 5 it unlocks.
        return PlayerProfile.CurrentPlayer.Level < PropDefinition.GetPropUnlockLevel(PropType, Variation);
    }
}
