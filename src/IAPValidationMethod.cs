using System.Collections;

public enum IAPValidationResult
{
    Validated,
    NotValidated,
    ServerError
}

/// <summary>
/// This class represents one method validating IapItems.
/// When using multiple methods, placing it as the first one has priority over the other methods.
/// </summary>
public abstract class IAPValidationMethod
{
    /// <param name="product">The iap item sent by Unity to validate</param>
    public abstract IEnumerator ValidatePurchase(IapProduct product);

    public IAPValidationResult ValidationResult;
}
