/*
 * Validates a purchase by posting the product's request data as UTF-8 JSON to a remote validator,
 * then mapping the HTTP status code of the reply to a validation result. A transport error gives
 * ServerError. Otherwise the status code is taken from the STATUS response header and goes through
 * EventDefinitions.GetValidationResult. When the product id matches a diamond package, an
 * analytics event also records that code and whether a sale covers the package. The result is left
 * in ValidationResult for the caller to read once the coroutine finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlleTro.Analytics;
using UnityEngine;

public class IAPValidationMethodAlleTro : IAPValidationMethod
{
    #region Const

    const string AlleTroAndroidIapTarget = "https://iap-validator.example/receiptAndroid";
    const string AlleTroIosIapTarget = "https://iap-validator.example/receipt";
    private const string HttpError400 = "400";

    #endregion

    #region Static methods

    /// <summary>
    /// An environment variable, when set, replaces the default target URL.
    /// </summary>
    static string GetPurchaseValidationTarget()
    {
        return Environment.GetEnvironmentVariable("GAME_IAP_VALIDATOR_URL") ?? AlleTroAndroidIapTarget;
    }

    #endregion

    #region Public IAP Methods

    public override IEnumerator ValidatePurchase(IapProduct product)
    {
        if (HossimSettings.IsTesting || Application.isEditor)
        {
            yield return null;
        }

        PurchaseValidationRequestData purchaseRequest =
            PurchaseValidationRequestData.CreateValidationRequestData(product);
        string jsonData = purchaseRequest.ToJson();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonData);

        string target = GetPurchaseValidationTarget();
        WWW www = new WWW(target, data, headers);

        // Suspends the coroutine until the POST completes or fails.
        yield return www;

        if (www.error != null)
        {
            CrashManager.LogException("InvalidPurchase", "Error validating IAP receipt - AlleTro");
            CrashManager.LogCrashlytics(www.error);
            ValidationResult = IAPValidationResult.ServerError;
        }
        else
        {
            // The raw code string, not only the mapped result, is also what the analytics event
            // below receives.
            string iapResponseCode = ParseWWWResponseCode(www);
            IAPValidationResult iapValidationResult = EventDefinitions.GetValidationResult(iapResponseCode);

            PremiumShopDiamondPackage package = PremiumPackageDefinitions.GetDiamondPackageByID(product.id);
            if (package != null)
            {
                bool isSaleActive = PremiumSaleManager.Instance.IsPackageAffectedByCurrentSale(package.PackageType);
                AnalyticsManager.SendAlleTroPurchaseEvent(product.name, product.id, product.priceValue.ToString(),iapResponseCode, isSaleActive);
            }
            ValidationResult = iapValidationResult;
        }
    }

    #endregion

    #region Receipt validation

    /// <summary>
    /// Returns the second space-separated token of the STATUS header, so "HTTP/1.1 200 OK" gives
    /// "200". A null request, a missing header, or fewer than three tokens (such as "HTTP/1.1 200"
    /// with no reason phrase) all give "400".
    /// </summary>
    public static string ParseWWWResponseCode(WWW request)
    {
        if (request == null)
        {
            return HttpError400;
        }

        if (!request.responseHeaders.ContainsKey("STATUS"))
        {
            return HttpError400;
        }

        string status = request.responseHeaders["STATUS"];
        string[] statusParts = status.Split(' ');
        if (statusParts.Length < 3)
        {
            return HttpError400;
        }

        return statusParts[1];
    }

    #endregion
}
