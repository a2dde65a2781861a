using MoreMountains.NiceVibrations;
using UnityEngine;

public class VibrationManager : MonoBehaviour
{
    [System.Serializable]
    public enum VibrationSetting { high, low, off}
    public VibrationSetting vibrationSetting;

    public static int vibrationState = 0;

    [Header("High Settings")]
    public HapticTypes hVibrateNoMerge;
    public HapticTypes hVibrateDiscard, hVibrate2048, hVibrateMerge, hVibrateOuterGlow,hVibrateMenu;

    [Header("Low Settings")]
    public HapticTypes lVibrateNoMerge;
    public HapticTypes lVibrateDiscard, lVibrate2048, lVibrateMerge, lVibrateOuterGlow,lVibrateMenu;

    void Start()
    {
        Global.instance.vibration = this;

        MMVibrationManager.iOSInitializeHaptics();
    }

    public bool CanVibrate()
    {
        bool canVibrate = MMVibrationManager.HapticsSupported();

        if (!canVibrate)
            vibrationSetting = VibrationSetting.off;

        return canVibrate;
    }

    bool IsVibrationHigh()
    {
        return vibrationSetting == VibrationSetting.high;
    }

    public void CycleVibration()
    {
        vibrationSetting = vibrationSetting == VibrationSetting.off ? VibrationSetting.high : vibrationSetting + 1;

        Debug.Log(vibrationSetting);

        Vibrate(HapticTypes.MediumImpact);
    }

    public void VibrateNoMerge()
    {
        Vibrate(IsVibrationHigh() ? hVibrateNoMerge : lVibrateNoMerge);
    }

    public void VibrateDiscard()
    {
        Vibrate(IsVibrationHigh() ? hVibrateDiscard : lVibrateDiscard);
    }

    public void Vibrate2048()
    {
        Vibrate(IsVibrationHigh() ? hVibrate2048 : lVibrate2048);
    }

    public void VibrateMerge()
    {
        Vibrate(IsVibrationHigh() ? hVibrateMerge : lVibrateMerge);
    }

    public void VibrateOuterGlow()
    {
        Vibrate(IsVibrationHigh() ? hVibrateOuterGlow : lVibrateOuterGlow);
    }
    public void VibrateMenu()
    {
        Vibrate(IsVibrationHigh() ? hVibrateMenu : lVibrateMenu);
    }

    public void Vibrate(HapticTypes vibrateType)
    {
        if (vibrateType == HapticTypes.None || vibrationSetting == VibrationSetting.off)
            return;

        MMVibrationManager.Haptic(vibrateType);
    }

    protected virtual void OnDisable()
    {
        MMVibrationManager.iOSReleaseHaptics();
    }

    /// Triggers a default vibration, the kind you get when making a phone call
    public virtual void TriggerDefault()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        Handheld.Vibrate();
        #elif UNITY_IOS
                    
            #endif
    }

    /// Triggers a long default vibration
    public virtual void TriggerVibrate()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        MMVibrationManager.Vibrate();
        #elif UNITY_IOS
                    
            #endif
    }

    public virtual void TriggerSelection()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        MMVibrationManager.Haptic(HapticTypes.Selection);
        #elif UNITY_IOS
                    MMVibrationManager.Haptic(HapticTypes.Selection);
        #endif
    }

    public virtual void TriggerSuccess()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        MMVibrationManager.Haptic(HapticTypes.Success);
        #elif UNITY_IOS
                    MMVibrationManager.Haptic(HapticTypes.Success);
        #endif
    }

    public virtual void TriggerWarning()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        MMVibrationManager.Haptic(HapticTypes.Warning);
        #elif UNITY_IOS
                    MMVibrationManager.Haptic(HapticTypes.Warning);
        #endif
    }


    public virtual void TriggerFailure()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        MMVibrationManager.Haptic(HapticTypes.Failure);
        #elif UNITY_IOS
                      MMVibrationManager.Haptic(HapticTypes.Failure);
        #endif
    }
  

    public virtual void TriggerLightImpact()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        MMVibrationManager.Haptic(HapticTypes.LightImpact);
        #elif UNITY_IOS
                    MMVibrationManager.Haptic(HapticTypes.LightImpact);
        #endif
    }


    public virtual void TriggerMediumImpact()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        MMVibrationManager.Haptic(HapticTypes.MediumImpact);
        #elif UNITY_IOS
                    MMVibrationManager.Haptic(HapticTypes.MediumImpact);
        #endif
    }


    public virtual void TriggerHeavyImpact()
    {
        if (vibrationSetting == VibrationSetting.off)
            return;

        #if UNITY_ANDROID
        MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
        #elif UNITY_IOS
                    MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
        #endif
    }
}
