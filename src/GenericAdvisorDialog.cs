/*
 * Drives a single on-screen advisor pop-up with one message, one confirm button, a portrait chosen
 * by index, and optional confirm and hide callbacks. Every Show method builds localized text
 * through LocalizationManager and ends in ShowDialog. ShowDialog stores the callbacks in shared
 * fields and makes the element visible; OnConfirmClick and OnHideClick, wired to the buttons,
 * later read those fields. The fields hold only the latest dialog, so showing a new one replaces
 * the callbacks of the one before. The static helpers price missing coins and warehouse items in
 * premium currency and carry out that payment when the player confirms.
 */
using DoozyUI;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericAdvisorDialog : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake or found lazily by Instance; later copies don't replace it.
    /// </summary>
    private static GenericAdvisorDialog instance;

    public TextMeshProUGUI InfoText;
    public TextMeshProUGUI ButtonText;

    private Action onClickAction;
    private Action onHideAction;
    /// <summary>
    /// When false, OnHideClick does nothing, so the player can only leave through the confirm
    /// button.
    /// </summary>
    private bool canHideDialog;

    public GameObject AdvisorImagesParent;
    /// <summary>
    /// Filled in child order from AdvisorImagesParent. The advisor constants below are indexes into
    /// this array, so the child order in the scene must match them.
    /// </summary>
    private Image[] AdvisorImages;

    public const int DoctorNeutral = 0;
    public const int DoctorHappy = 1;
    public const int HandyNeutral = 2;
    public const int HandyHappy = 3;
    public const int NurseNeutral = 4;
    public const int NurseHappy = 5;
    public const int PrNeutral = 6;
    public const int PrHappy = 7;

    private const string NoCoinsString = "NO_MONEY_INFO_TEXT";
    private const string NoDiamondsString = "NO_DIAMONDS_INFO_TEXT";

    private const string AmbulanceUnlockedString = "GENERIC_ALERT_AMBULANCEUNLOCK_TEXT";
    private const string PayerResetInfoString = "GENERIC_ALERT_PLAYERRESET_TEXT";
    private const string SessionLostInfoString = "SYSTEM_LOGGEDOUT_TEXT";

    public static GenericAdvisorDialog Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<GenericAdvisorDialog>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        LoadAdvisorImages();
        // Starts hidden and appears only through ShowDialog.
        ToggleVisibility(false);
    }

	private void LoadAdvisorImages()
	{
		if (AdvisorImages != null)
		{
			return;
		}

		if (AdvisorImagesParent == null)
		{
			Debug.LogError("Cannot initialize advisor images: no parent object is assigned!");
			return;
		}

		int arraySize = AdvisorImagesParent.transform.childCount;
		// Only children with an Image are stored, packed from index 0, and the array is then
		// trimmed to them. For example, with three children where the second has no Image, slots 0
		// and 1 get the first and third children.
		AdvisorImages = new Image[arraySize];

		int advisorIndex = 0;
		for (int i = 0; i < arraySize; i++)
		{
			Transform planeTrans = AdvisorImagesParent.transform.GetChild(i);
			Image planeImage = planeTrans.GetComponent<Image>();

			if (planeImage != null)
			{
				AdvisorImages[advisorIndex++] = planeImage;
			}
        }
		Array.Resize(ref AdvisorImages, advisorIndex);

	}

    /// <summary>
    /// onHide runs only when the hide button is used and canHide is true. onClick replaces whatever
    /// the previous dialog registered.
    /// </summary>
    public void ShowDialog(string infoText, string buttonText, Action onClick, int advisorType, Action onHide = null, bool canHide = true)
    {
        if (InfoText != null)
        {
            InfoText.text = infoText;
        }
        if (ButtonText != null)
        {
            ButtonText.text = buttonText;
        }

        UpdateAdvisorImage(advisorType);

        canHideDialog = canHide;
        onClickAction = onClick;
        onHideAction = onHide;

        ToggleVisibility(true);
    }

    //--------------
    // Missing coins or diamonds
    //--------------

    public void ShowMissingCurrencyDialog(Currency missingCurrency)
    {
        string infoText;
        if (missingCurrency == Currency.Gold)
        {
            infoText = LocalizationManager.GetText(NoCoinsString);
        }
        else
        {
            infoText = LocalizationManager.GetText(NoDiamondsString);
        }

        // The lambda captures the currency, so the click opens the coin or diamond shop that
        // matches the message.
        Action onConfirm = () =>
        {
            UIController.Instance.HideAllUIElements();

            if (missingCurrency == Currency.Gold)
            {
                UIController.Instance.ShopUIController.BuyCoinsButtonClicked();
            }
            else
            {
                UIController.Instance.ShopUIController.BuyDiamondsButtonClicked();
            }

        };

        ShowDialog(infoText, LocalizationManager.GetText("GENERIC_ALERT_GETMORE_TEXT"), onConfirm, PrNeutral);
    }

    //--------------
    // Ambulance unlocked - redirect to Ambulances section
    //--------------

    public void ShowAmbulanceUnlockedDialog()
    {
        Action onConfirm = () =>
        {
            UIController.Instance.HideAllUIElements();

            AmbulanceUIController ambulanceController = UIController.Instance.AmbulanceUIController;
            ambulanceController.ToggleVisibility(true);

            // Only the first ambulance gets camera focus. An empty list or a null entry leaves the
            // camera where it is.
            if (ambulanceController.Ambulances.Length > 0)
            {
                GameObject ambulance = ambulanceController.Ambulances[0];

                if (ambulance != null)
                {
                    CameraManager.Instance.AnimateCameraOverTarget(ambulance.transform.position, false);
                }
            }
        };

        string infoText = LocalizationManager.GetText(AmbulanceUnlockedString);
        ShowDialog(infoText, LocalizationManager.GetText("GENERIC_ALERT_LETSGO_TEXT"), onConfirm, PrNeutral);
    }

	//--------------
	// Needed crafting items
	//--------------

	public void ShowMissingResourcesDialog(long moneyCost, Dictionary<WarehouseItemType, int> requiredItems, Action confirmAction,
        string eventCategory, string eventSubCategory, string eventItem = "")
	{
	    // Costs are computed when the dialog opens and again on confirm. For example, moneyCost 500 with 300
	    // coins gives missingCoins 200. The premium shop prices those 200 coins for the player's
	    // level, and the price of any missing items is added.
	    long missingCoins = GetMissingCoins(moneyCost);
        Dictionary<WarehouseItemType, int> missingItems = GetMissingItems(requiredItems);
        int totalDiamondCost = GetResourcesDiamondCost(missingCoins, missingItems);

        // delegate that should be called if player confirms it
        Action onConfirm = () =>
        {
            missingCoins = GetMissingCoins(moneyCost);
            missingItems = GetMissingItems(requiredItems);
            totalDiamondCost = GetResourcesDiamondCost(missingCoins, missingItems);

            // Coins and usable stock are read before paying, because the payment zeroes or lowers
            // them and the analytics event must report what was actually taken.
            long playerMoney = PlayerProfile.CurrentPlayer.Money;
            Dictionary<WarehouseItemType, int> spentItems = GetSpentItems(requiredItems);

            bool paymentSuccess = PlayerConfirmedDiamondSpending(totalDiamondCost, moneyCost, missingCoins, requiredItems, missingItems);
            if (paymentSuccess)
            {
                if (confirmAction != null)
                {
                    confirmAction();
                }

                string[] moneyParams = null;
                if (moneyCost > 0)
                {
                    // Coin parameters are added to the event only when the action had a coin
                    // price.
                    moneyParams = AlleTro.Analytics.EventDefinitions.GetMoneyParams(Math.Min(playerMoney, moneyCost));
                }

                string[] diamondParams = AlleTro.Analytics.EventDefinitions.GetDiamondParams(totalDiamondCost);
                string[] itemParams = AlleTro.Analytics.EventDefinitions.GetWarehouseItemParams(spentItems);
                var customParams = diamondParams.Concat(itemParams);
                if (moneyParams != null)
                {
                    customParams = customParams.Concat(moneyParams);
                }

                var eventParams = AlleTro.Analytics.EventDefinitions.CreatePurchaseParams(eventCategory, eventSubCategory, eventItem, customParams.ToArray());
                AnalyticsManager.SendAlleTroBalanceChangeEvent(eventParams);
                // The dialog is hidden only on success; if the premium payment fails, it stays
                // open with the same offer.
                ToggleVisibility(false);
            }
        };

        string infoText = LocalizationManager.GetText("GENERIC_ALERT_PAYUSINGDIAMONDS_TEXT");
        string confirmButtonText = string.Format(LocalizationManager.GetText("GENERIC_ALERT_PAYUSINGDIAMONDS_BUTTON"),
            totalDiamondCost, UIUtil.GetInlineIcon(UIUtil.IconType.Diamond));
        ShowDialog(infoText, confirmButtonText, onConfirm, PrNeutral);
    }

    //--------------
    // Maintenance and other messages from backend
    //--------------

    public void ShowMaintenanceInfoDialog()
    {
        // The wait in seconds is passed as {0} into the localized maintenance text.
        float cooldownInSeconds = 180f;
        string infoText = string.Format(LocalizationManager.GetText("GENERIC_ALERT_MAINTENANCE_SERVER_TEXT"), cooldownInSeconds);

        ShowDialog(infoText, LocalizationManager.GetText("CONFIRMATION_OK"), null, HandyNeutral);
    }

    public void ShowSessionLostInfoDialog()
    {
        string infoText = LocalizationManager.GetText(SessionLostInfoString);

        Action onClick = () =>
        {
            // Confirming reloads the hospital scene. Because canHide is false below, this is the
            // only way out of this dialog.
            GameLoopController.Instance.CloseHospitalSceneAndReload(saveGame: false);
        };
        ShowDialog(infoText, LocalizationManager.GetText("CONFIRMATION_OK"), onClick, PrNeutral, canHide: false);
    }

    public void ShowPayerResetInfoDialog()
    {
        string infoText = LocalizationManager.GetText(PayerResetInfoString);
        ShowDialog(infoText, LocalizationManager.GetText("CONFIRMATION_OK"), null, PrNeutral);
    }

    public void ShowFacebookLoginInfoDialog()
    {
        Action onClick = () =>
        {
            // Hides the dialog first, then starts the Facebook login and server link.
            ToggleVisibility(false);
            FacebookManager.LoginAndLinkToServer();
        };

        string infoText = LocalizationManager.GetText("SYSTEM_LOGTOFACEBOOK_TEXT");
        ShowDialog(infoText, LocalizationManager.GetText("CONFIRMATION_OK"), onClick, PrNeutral);
    }

    private void UpdateAdvisorImage(int advisorType)
	{
		if (AdvisorImages == null || AdvisorImages.Length == 0)
		{
			LoadAdvisorImages();
		}

		for (int i = 0; i < AdvisorImages.Length; i++)
		{
			// Exactly one portrait is active: the one whose index equals advisorType. An index
			// outside the array leaves all portraits hidden.
			AdvisorImages[i].gameObject.SetActive(i == advisorType);
		}
	}

	public void ToggleVisibility(bool show)
    {
        // In testing mode visibility is never changed, so dialogs stay hidden in tests.
        if (HossimSettings.IsTesting)
        {
            return;
        }

        UIElement uiElement = GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(uiElement, show: show);
    }

    public bool IsVisible()
    {
        UIElement uiElement = GetComponent<UIElement>();
        return uiElement.isVisible;
    }

    public void OnConfirmClick()
    {
        // When an action is registered, the dialog is not hidden here; it is hidden directly only
        // when no action was given.
        if(onClickAction != null)
        {
            onClickAction();
        }
        else
        {
            ToggleVisibility(false);
        }
    }

    public void OnHideClick()
    {
        // Blocks both the hide callback and the hiding for dialogs shown with canHide false.
        if(!canHideDialog)
        {
            return;
        }

        if(onHideAction != null)
        {
            onHideAction();
        }

        ToggleVisibility(false);
    }

    //--------------
    // public static methods: reusable, simple calculations
    //--------------

    public static bool PlayerConfirmedDiamondSpending(int totalDiamondCost, long moneyCost, long missingCoins, Dictionary<WarehouseItemType, int> requiredItems, Dictionary<WarehouseItemType, int> missingItems)
    {
        // spend premium currency
        bool paymentSuccess = PlayerProfile.CurrentPlayer.Pay(totalDiamondCost, Currency.Premium);

        // Nothing else changes unless the premium payment went through.
        if (paymentSuccess)
        {
            UIController.Instance.PlayerReceivedPremiumMoney(-totalDiamondCost);

            // remove any missing coins
            if (missingCoins > 0)
            {
                // With a coin shortfall, the player hands over every coin they have and the
                // diamonds cover the rest. For example, 300 coins against a 500 price drop to 0.
                // The UI change is read from Money before Money is set to 0.
                UIController.Instance.PlayerReceivedMoney(-PlayerProfile.CurrentPlayer.Money);
                PlayerProfile.CurrentPlayer.Money = 0;
            }
            else
            {
                // remove required coins
                PlayerProfile.CurrentPlayer.ReceiveMoney(-moneyCost);
                // Without a shortfall, the full coin price is taken from the player.
                UIController.Instance.PlayerReceivedMoney(-moneyCost);
            }

            // remove required items
            if (requiredItems != null)
            {
                foreach (WarehouseItemType itemType in requiredItems.Keys)
                {
                    int costAmount = requiredItems[itemType];

                    // The full required count is removed for each type, covering both stocked
                    // units and those bought with diamonds.
                    Warehouse.PlayerWarehouse.RemoveItem(itemType, costAmount);
                }
            }
        }

        return paymentSuccess;
    }

	public static long GetMissingCoins(long cost)
	{
        // Negative when the player has more than enough. For example, cost 100 with 250 coins
        // gives -150, so callers test for a value above 0.
        return cost - PlayerProfile.CurrentPlayer.Money;
    }

    /**
     * Returns in dictionary to have missing amount of an item
     * in case the amount is 0, missing amount is not specified. 
     */
    public static Dictionary<WarehouseItemType, int> GetMissingItems(Dictionary<WarehouseItemType, int> requiredItems)
    {
        Dictionary<WarehouseItemType, int> missingItems = new Dictionary<WarehouseItemType, int>();
        if (requiredItems == null)
        {
            return missingItems;
        }

        foreach (KeyValuePair<WarehouseItemType, int> entry in requiredItems)
        {
            int totalAmount = entry.Value;
            int actualAmount = Warehouse.PlayerWarehouse.GetItemStocks(entry.Key);

            // get missing amount, but not below 0
            int missingAmount = Mathf.Max(totalAmount - actualAmount, 0);

            // For example, 5 needed with 2 stocked gives 3, and with 7 stocked gives 0. Types with
            // nothing missing still get an entry of 0, which adds no diamonds later.
            missingItems[entry.Key] = missingAmount;
        }

        return missingItems;
    }

    /**
     * Returns in dictionary amounts of items that are spent.
     * Will not go below 0.
     */
    public static Dictionary<WarehouseItemType, int> GetSpentItems(Dictionary<WarehouseItemType, int> requiredItems)
    {
        Dictionary<WarehouseItemType, int> spentItems = new Dictionary<WarehouseItemType, int>();
        if (requiredItems == null)
        {
            return spentItems;
        }

        foreach (KeyValuePair<WarehouseItemType, int> entry in requiredItems)
        {
            int totalAmount = entry.Value;
            int actualAmount = Warehouse.PlayerWarehouse.GetItemStocks(entry.Key);

            // For example, 5 needed with 2 stocked gives 2 spent; the remaining 3 are what
            // GetMissingItems reports.
            int spentAmount = Mathf.Min(totalAmount, actualAmount);

            spentItems[entry.Key] = spentAmount;
        }

        return spentItems;
    }

    public static int GetResourcesDiamondCost(long missingCoins, Dictionary<WarehouseItemType, int> missingItems)
    {
        int diamondCost = 0;
        if(missingCoins > 0)
        {
            int playerLevel = PlayerProfile.CurrentPlayer.Level;
            // Coins are priced only for a positive shortfall, at a rate that depends on the
            // player's level.
            diamondCost = PremiumShopManager.GetDiamondValue(playerLevel, missingCoins);
        }

        return diamondCost + GetMissingItemsDiamondCost(missingItems);
    }

    public static int GetMissingItemsDiamondCost(Dictionary<WarehouseItemType, int> missingItems)
    {
        int diamondCost = 0;
        if (missingItems != null)
        {
            foreach (WarehouseItemType itemType in missingItems.Keys)
            {
                int itemCount = missingItems[itemType];
                // Each missing unit is priced at its item's own diamond cost. For example, 3
                // missing units at 4 diamonds each add 12.
                diamondCost += itemCount * GetMissingItemDiamondCost(itemType);
            }
        }

        return diamondCost;
    }

    public static int GetMissingItemDiamondCost(WarehouseItemType itemType)
    {
        float productionTime = GetMissingItemProductionTime(itemType);
        // This price is used when the item has no positive production time.
        int diamondCost = 3;
        if(productionTime > 0)
        {
            // The price of finishing that much production instantly.
            diamondCost = WarehouseProductionSlot.GetInstantDiamondPrice(productionTime);
        }

        return diamondCost;
    }

    public static float GetMissingItemProductionTime(WarehouseItemType itemType)
    {
        // get the production time of the necessary item 
        float productionTime = WarehouseItemDefinition.GetItemProductionTime(itemType);

        // if the item is craftable, then also increase the production time to include the time of the crafted items
        if (CraftingDefinition.IsItemCraftable(itemType))
        {
            // Each ingredient is expanded recursively, so a recipe's time includes its
            // ingredients' times all the way down, and an ingredient listed twice counts twice.
            // Recipes must not refer back to an item already being expanded, or the recursion
            // never ends.
            List<WarehouseItemType> ingredients = CraftingDefinition.GetIngredients(CraftingDefinition.GetItemCraftingRecipe(itemType));

            if (ingredients != null)
            {
                // loop through each ingredient of the crafted item and include its production time
                for (int i = 0; i < ingredients.Count; i++)
                {
                    productionTime += GetMissingItemProductionTime(ingredients[i]);
                }
            }
        }

        return productionTime;
    }

    //--------------
    // Reputation and alert dialogs
    //--------------

    public void ShowReputationInfoDialog()
    {
        // In editor skip mode, these info dialogs are not shown at all.
        if(HossimSettings.EditorSkipEnabled)
        {
            return;
        }

        string confirmButtonText = LocalizationManager.GetText("CONFIRMATION_OK");
        string infoText = LocalizationManager.GetText("GENERIC_ALERT_ADVISOR_REPINCREASE_TEXT");
        ShowDialog(infoText, confirmButtonText, null, PrNeutral);
    }

    public void ShowAlertsInfoDialog()
    {
        if (HossimSettings.EditorSkipEnabled)
        {
            return;
        }

        string confirmButtonText = LocalizationManager.GetText("CONFIRMATION_OK");
        string infoText = LocalizationManager.GetText("GENERIC_ALERT_ADVISOR_ALERTSLIST_TEXT");
        ShowDialog(infoText, confirmButtonText, null, PrNeutral);
    }

    public void ShowGiftsInfoDialog()
    {
        if (HossimSettings.EditorSkipEnabled)
        {
            return;
        }

        string confirmButtonText = LocalizationManager.GetText("CONFIRMATION_OK");
        string infoText = LocalizationManager.GetText("GENERIC_ALERT_ADVISOR_GIVENGIFT_TEXT");
        ShowDialog(infoText, confirmButtonText, null, PrNeutral);
    }

    public void ShowDecorPropsInfoDialog()
    {
		if (HossimSettings.EditorSkipEnabled)
		{
			return;
		}

		string confirmButtonText = LocalizationManager.GetText("CONFIRMATION_OK");
        string infoText = LocalizationManager.GetText("GENERIC_ALERT_ADVISOR_PLANTS_TEXT");
        ShowDialog(infoText, confirmButtonText, null, PrNeutral);
	}

	public void ShowBinPropsInfoDialog()
    {
		if (HossimSettings.EditorSkipEnabled)
		{
			return;
		}

		string confirmButtonText = LocalizationManager.GetText("CONFIRMATION_OK");
        string infoText = LocalizationManager.GetText("GENERIC_ALERT_ADVISOR_BINS_TEXT");
        ShowDialog(infoText, confirmButtonText, null, HandyNeutral);
    }

    /// <summary>
    /// The two quest dialogs here have no editor skip check, so they show in that mode too.
    /// </summary>
    public void ShowPlaceBenchesInfoDialog()
    {
        string confirmButtonText = LocalizationManager.GetText("CONFIRMATION_OK");
        string infoText = LocalizationManager.GetText("GENERIC_ALERT_ADVISOR_BENCHESQUEST_TEXT");
        ShowDialog(infoText, confirmButtonText, null, PrNeutral);
    }

    public void ShowPlacePlantsInfoDialog()
    {
        string confirmButtonText = LocalizationManager.GetText("CONFIRMATION_OK");
        string infoText = LocalizationManager.GetText("GENERIC_ALERT_ADVISOR_POTTEDPLANTSQUEST_TEXT");
        ShowDialog(infoText, confirmButtonText, null, PrNeutral);
    }

    public void ShowGlobalBoostersInfoDialog()
	{
		if (HossimSettings.EditorSkipEnabled)
		{
			return;
		}

		string confirmButtonText = LocalizationManager.GetText("CONFIRMATION_OK");
        string infoText = LocalizationManager.GetText("GENERIC_ALERT_ADVISOR_GLOBALBOOSTER_INFO");
        ShowDialog(infoText, confirmButtonText, null, NurseNeutral);
	}
}
