using UnityEngine;

/// <summary>
/// The persistent object that holds the shared services. It is kept across scene loads, and a
/// second copy removes itself.
/// </summary>
public class Global : MonoBehaviour
{
    public static Global instance;
    /// <summary>
    /// Counts loads of the game scene for the relaunch interstitial.
    /// </summary>
    public static int gameRelaunch = 0;

    public VibrationManager vibration;
    public SoundSystem sound;
    public SocialMan socialMan;
    public InAppPurchase IAP;
    [Tooltip("Lets the ad SDK's A/B cohorts change the game rules")]
    public bool enableVoodooAB;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
