/*
 * Validates the receipt locally with Unity IAP's CrossPlatformValidator, built from the Google
 * Play and Apple tangle data and the app identifier. A receipt that passes sets Validated, and an
 * IAPSecurityException sets NotValidated.
 */
using System.Collections;
using UnityEngine.Purchasing.Security;

public class IAPValidationMethodTangle : IAPValidationMethod
{
    public override IEnumerator ValidatePurchase(IapProduct product)
    {
        // default position/reason
        IAPValidationResult result = IAPValidationResult.ServerError; 
        CrossPlatformValidator validator = new CrossPlatformValidator(
            GooglePlayTangle.Data(),
            AppleTangle.Data(),
            UnityEngine.Application.identifier);

        try
        {
            IPurchaseReceipt[] receipts = validator.Validate(product.receipt);
            result = IAPValidationResult.Validated;
        }
        catch (IAPSecurityException)
        {
            CrashManager.LogException("InvalidPurchase", "Error validating IAP receipt - Tangle");
            result = IAPValidationResult.NotValidated;
        }

        ValidationResult = result;
        // Ends without waiting a frame, so the caller's yield on this coroutine resumes at once.
        yield break;
    }
}
