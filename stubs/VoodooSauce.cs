// Stand-in for the ad, analytics and purchase SDK (VoodooSauce, UnityEngine.Purchasing types). It is
// not that SDK: no ad network, analytics or store is reached. Ads print and answer that they were
// shown; the store always answers unpaid, and nothing here completes a purchase.
using System;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, Unknown }

    public interface IPurchaseDelegate
    {
        void OnInitializeSuccess();
        void OnInitializeFailure(InitializationFailureReason reason);
        void OnPurchaseComplete(string productId);
        void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
    }
}

public static class VoodooSauce
{
    static IPurchaseDelegate purchaseDelegate;
    static bool premium;

    /// <summary>Host or test side: the A/B cohort and which ads can be had.</summary>
    public static string cohort = "";
    public static bool rewardedVideoAvailable = true;
    public static bool interstitialAvailable = true;

    /// <summary>Host side: a new run of the program starts with no premium and no delegate.</summary>
    public static void Reset()
    {
        purchaseDelegate = null;
        premium = false;
        cohort = "";
        rewardedVideoAvailable = interstitialAvailable = true;
    }

    public static void OnGameStarted() { Console.WriteLine("[sdk] game started"); }
    public static void OnGameFinished(int score) { Console.WriteLine("[sdk] game finished: " + score); }
    public static string GetPlayerCohort() { return cohort; }
    public static bool IsRewardedVideoAvailable() { return rewardedVideoAvailable; }
    public static bool IsInterstitialAvailable() { return interstitialAvailable; }

    public static void ShowRewardedVideo(Action<bool> onClosed)
    {
        Console.WriteLine("[ad] rewarded video");
        onClosed(true);
    }

    public static void ShowInterstitial(Action onClosed)
    {
        if (premium) return;
        Console.WriteLine("[ad] interstitial");
        onClosed();
    }

    public static void RegisterPurchaseDelegate(IPurchaseDelegate d) { purchaseDelegate = d; }

    public static void Purchase(string productId)
    {
        Console.WriteLine("[store] purchase " + productId + ": not paid");
        if (purchaseDelegate != null) purchaseDelegate.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
    }

    public static void RestorePurchases() { Console.WriteLine("[store] restore: nothing owned"); }

    public static void EnablePremium()
    {
        Console.WriteLine("[sdk] premium");
        premium = true;
    }
}
