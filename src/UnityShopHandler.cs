/*
 * Connects the game's diamond packs and weekly subscription to Unity IAP. It registers the
 * products, copies store prices into PremiumPackageDefinitions, and at start-up checks existing
 * subscription receipts. Purchases go through BuyConsumable to the store; ProcessPurchase turns
 * the result into an IapProduct and has IAPValidator check it. The validator's callback then
 * grants the package or shows a failure message on the main thread, and reports the purchase to
 * the server outside local or debug play. The store controller and extension provider are static,
 * so later instances reuse what the first one initialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Fabric.Crashlytics;

public class UnityShopHandler : MonoBehaviour, IStoreListener {
    /// <summary>
    /// Set in Awake, so the last instance to wake becomes the one that other code reaches.
    /// </summary>
    public static UnityShopHandler Instance { get; set; }

    /// <summary>
    /// Static and shared by every instance; it stays null until OnInitialized runs, which is what
    /// Start and IsInitialized test.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private IAppleExtensions m_AppleExtensions;

    private void Awake(){
        UnityShopHandler.Instance = this;
    }

    void Start(){
        if (m_StoreController == null){
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Returns early when both store references exist; otherwise initialization runs asynchronously
    /// and ends in OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing() {
        if (IsInitialized()){
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Six diamond packs are consumables and the weekly pack is a subscription, which is the
        // only type whose receipts OnInitialized inspects.
        builder.AddProduct(PremiumPackageDefinitions.GetSmallDiamondPackageIapId(), ProductType.Consumable);
        builder.AddProduct(PremiumPackageDefinitions.GetMediumDiamondPackageIapId(), ProductType.Consumable);
        builder.AddProduct(PremiumPackageDefinitions.GetLargeDiamondPackageIapId(), ProductType.Consumable);
        builder.AddProduct(PremiumPackageDefinitions.GetVeryLargeDiamondPackageIapId(), ProductType.Consumable);
        builder.AddProduct(PremiumPackageDefinitions.GetXLDiamondPackageIapId(), ProductType.Consumable);
        builder.AddProduct(PremiumPackageDefinitions.GetXXXLDiamondPackageIapId(), ProductType.Consumable);
        builder.AddProduct(PremiumPackageDefinitions.GetWeeklyDiamondSubPackageIapID(), ProductType.Subscription);

        UnityPurchasing.Initialize(this, builder);        
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions){
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // The introductory price dictionary may be null, and the lookup below allows for that.
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        var dict = m_AppleExtensions.GetIntroductoryPriceDictionary();
        foreach(Product item in controller.products.all) {

            // Only products the store marks as available get their localized title and price
            // copied into the package definitions.
            if (item.availableToPurchase) {
                PremiumPackageDefinitions.UpdateDiamondPackageShownPrice(item.definition.id, item.metadata.localizedTitle, item.metadata.localizedPriceString);
             }

            //Checking for product owned based on subscription manager data
            if (item.receipt != null && item.definition.type == ProductType.Subscription)
            {
                // The intro price JSON is looked up by the store-specific id and left null when
                // the dictionary is missing or lacks that entry.
                string introJson = (dict == null || !dict.ContainsKey(item.definition.storeSpecificId)) ? null : dict[item.definition.storeSpecificId];
                SubscriptionManager subscriptionManager = new SubscriptionManager(item, introJson);
                SubscriptionInfo info = subscriptionManager.getSubscriptionInfo();
                Debug.Log("product id is: " + info.getProductId());
                Debug.Log("purchase date is: " + info.getPurchaseDate());
                Debug.Log("subscription next billing date is: " + info.getExpireDate());
                Debug.Log("is subscribed? " + info.isSubscribed().ToString());
                Debug.Log("is expired? " + info.isExpired().ToString());
                Debug.Log("is cancelled? " + info.isCancelled());
                Debug.Log("product is in free trial peroid? " + info.isFreeTrial());
                Debug.Log("product is auto renewing? " + info.isAutoRenewing());
                Debug.Log("subscription remaining valid time until next billing date is: " + info.getRemainingTime());
                Debug.Log("is this product in introductory price period? " + info.isIntroductoryPricePeriod());
                Debug.Log("the product introductory localized price is: " + info.getIntroductoryPrice());
                Debug.Log("the product introductory price period is: " + info.getIntroductoryPricePeriod());
                Debug.Log("the number of product introductory price period cycles is: " + info.getIntroductoryPricePeriodCycles());

                // Only an active subscription is forwarded; expired or unknown states are logged
                // and otherwise ignored here.
                bool isSubbed = (Result.True == info.isSubscribed());
                if (isSubbed)
                    StartCoroutine(UpdatePremiumSub(isSubbed, info.getPurchaseDate(), info.getExpireDate(), info.getProductId()));
            }
        }
    }

    System.Collections.IEnumerator UpdatePremiumSub(bool isSubbed, DateTime purchaseDate, DateTime expirationDate, string productId)
    {
        // Polls every half second until PremiumSubManager is ready, so store data found at
        // start-up is not handed over too early; there is no timeout.
        WaitForSeconds WAIT = new WaitForSeconds(0.5f);
        while (!PremiumSubManager.IsInitialized)
            yield return WAIT;
        
        PremiumSubManager.CheckStoreSubData(isSubbed, purchaseDate, expirationDate, productId);
    }
    
    private bool IsInitialized() {
        // Both references must be set, and OnInitialized assigns them together.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable(string iapID) {
        BuyProductID(iapID);
    }

    private void BuyProductID(string productId) {
        if (IsInitialized()){
            Product product = m_StoreController.products.WithID(productId);
            // Unknown ids and products the store reports as unavailable are only logged, so the
            // caller receives no failure signal.
            if (product != null && product.availableToPurchase){
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // Complete is returned at once, before validation finishes; the package is granted or
        // refused later, in HandlePurchase, when IAPValidator calls back.
        PurchaseProcessingResult purchaseProcessingResult = PurchaseProcessingResult.Complete;
        IapProduct iapProduct = CreateIapProduct(args.purchasedProduct);
        Action<bool> validationCallback = (validationResult) => {
            HandlePurchase(iapProduct, validationResult);
        };
        IAPValidator.Instance.ValidatePurchase(iapProduct, validationCallback);
        return purchaseProcessingResult;
    }

    private void HandlePurchase(IapProduct product, bool validationResult)
    {
        if (validationResult) {
            // Both outcomes are queued as coroutines on UnityMainThreadDispatcher, so the grant
            // and the message run on Unity's main thread.
            UnityMainThreadDispatcher.Instance().Enqueue(HandleOnSuccess(product));
        } else {
            UnityMainThreadDispatcher.Instance().Enqueue(HandleOnFailure(product));
        }

        // In local or debug play the method stops after the grant or message, and nothing is saved
        // to the server.
        if (GameStateManager.LocalPlay || HossimSettings.IsDebug) {
            return;
        }

        bool isValid = validationResult;
        PremiumShopDiamondPackage diamondPackage = PremiumPackageDefinitions.GetDiamondPackageByID(product.id);
        // Purchases whose id matches no diamond package are not reported; valid and invalid
        // purchases are both sent along with the validation result.
        if (diamondPackage == null) {
            return;
        }

        ServerCommunicator.Instance.RequestSavePurchase(diamondPackage.DiamondValue, product, isValid);
    }

    private System.Collections.IEnumerator HandleOnSuccess(IapProduct product)
    {
        // A single-step coroutine: the grant runs when the dispatcher starts it, then yield break
        // ends it.
        PremiumShopManager.PlayerPurchasedPremiumPackage(product);
        yield break;
    }

    private System.Collections.IEnumerator HandleOnFailure(IapProduct product)
    {
        UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_DIAMOND_PURCHASE_FAILED_TEXT"));
        yield break;
    }

    private IapProduct CreateIapProduct(Product purchasedProduct)
    {
        IapProduct product = new IapProduct();
        product.id = purchasedProduct.definition.id;
        product.name = purchasedProduct.metadata.localizedTitle;
        // localizedPrice is a decimal and is narrowed to float for IapProduct.
        product.priceValue = (float)purchasedProduct.metadata.localizedPrice;
        product.currencyCode = purchasedProduct.metadata.isoCurrencyCode;
        product.receipt = purchasedProduct.receipt;
        return product;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // User cancellations skip the Crashlytics report but still show the failure message below.
        if (failureReason != PurchaseFailureReason.UserCancelled) {
            Crashlytics.RecordCustomException(
                "Failed purchase: " + product.definition.storeSpecificId,
                failureReason.ToString(),
                failureReason.ToString()
            );
        }

        UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_DIAMOND_PURCHASE_FAILED_TEXT"));
    }

    bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
    {
        // Decodes a Unity IAP receipt whose top level holds Store and Payload, and reports whether
        // it carries what SubscriptionManager needs.
        var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
        if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
        {
            Debug.Log("The product receipt does not contain enough information");
            return false;
        }
        var store = (string)receipt_wrapper["Store"];
        var payload = (string)receipt_wrapper["Payload"];

        if (payload != null)
        {
            switch (store)
            {
                // Google Play receipts must hold nested JSON: the payload, then its json field,
                // then developerPayload, which must contain both is_free_trial and
                // has_introductory_price_trial.
                case GooglePlay.Name:
                    {
                        var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                        if (!payload_wrapper.ContainsKey("json"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'json' field is missing");
                            return false;
                        }
                        var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
                        if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                            return false;
                        }
                        var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
                        var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
                        if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                            return false;
                        }
                        return true;
                    }
                // The Apple, Amazon and Mac stores are accepted without inspecting the payload;
                // any other store returns false.
                case AppleAppStore.Name:
                case AmazonApps.Name:
                case MacAppStore.Name:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Logs a deferred purchase's product id and does nothing else.
    /// </summary>
    private void OnDeferred(Product item) {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }
}
