/*
 * Runs each validation method in list order as coroutines on one scene object and reports a single
 * pass or fail through a callback. A ServerError from a method counts as no objection, so only a
 * NotValidated result makes the purchase fail. If every method errors, or the list is empty, the
 * callback gets true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IAPValidator : MonoBehaviour
{
    private static IAPValidator instance = null;

    /// <summary>
    /// Finds the scene's IAPValidator on first use and caches it; the result is null if none
    /// exists.
    /// </summary>
    public static IAPValidator Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<IAPValidator>();
            }
            return instance;
        }
    }

    private List<IAPValidationMethod> validationMethods;

    public void Start()
    {
        // The list order is the order Validate asks the methods in. ValidatePurchase needs Start
        // to have run first, or this list is still null.
        validationMethods = new List<IAPValidationMethod>()
        {
            new IAPValidationMethodAlleTro(),
            new IAPValidationMethodTangle()
        };
    }

    /// <param name="callback">Either true (payment verified) or false</param>
    public void ValidatePurchase(IapProduct product, Action<bool> callback)
    {
        StartCoroutine(Validate(product, callback));
    }


    /// <summary>
    /// Main validation method.
    /// If the validation result is not specified, then whatever the method does is a fallback solution
    /// </summary>
    private IEnumerator Validate(IapProduct product, Action<bool> callback)
    {
        bool status = true;
        for (int i = 0; i < validationMethods.Count; i++)
        {
            yield return StartCoroutine(validationMethods[i].ValidatePurchase(product));
            IAPValidationResult result = validationMethods[i].ValidationResult;

            if (result == IAPValidationResult.Validated)
            {
                continue;
            }

            if (result == IAPValidationResult.ServerError)
            {
                continue;
            }

            // Reached only on NotValidated, and the remaining methods are skipped; for example,
            // ServerError followed by NotValidated gives false.
            status = false;
            break;
        }

        if (callback != null)
        {
            callback(status);
        }
    }
}
