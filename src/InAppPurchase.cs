/*
 * Sends no-ads purchases and restores through the SDK's static purchase API and registers itself
 * as its purchase delegate in Awake. A completed purchase whose product id matches either the iOS
 * or the Android no-ads id turns premium on.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchase: MonoBehaviour, IPurchaseDelegate
{
    public string IOSNoAdProductID;
    public string AndroidNoAdProductId;

    void Awake()
    {
        VoodooSauce.RegisterPurchaseDelegate(this);
    }

    public void OnInitializeSuccess()
    {

    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {

    }

    public void OnPurchaseComplete(string productId)
    {
        // Both ids are checked, so one handler covers the product from either store.
        if (productId == AndroidNoAdProductId || productId == IOSNoAdProductID)
        {
            VoodooSauce.EnablePremium();
        }
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {

    }

    #region Purchase / Restore

    public void PurchaseNoAd()
    {
        Purchase(AndroidNoAdProductId);
    }

    public void Purchase(string productId)
    {
        VoodooSauce.Purchase(productId);
    }

    public void RestorePurchase()
    {
        VoodooSauce.RestorePurchases();
    }

    #endregion
}
