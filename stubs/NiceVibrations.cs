// Stand-in for the haptics package (MoreMountains.NiceVibrations). It is not that package: no
// device is driven; each haptic prints what it would play.
using System;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact, None }

    public static class MMVibrationManager
    {
        /// <summary>Host or test side: whether this device has haptics.</summary>
        public static bool supported = true;

        public static bool HapticsSupported() { return supported; }
        public static void Haptic(HapticTypes type) { Console.WriteLine("[haptic] " + type); }
        public static void Vibrate() { Console.WriteLine("[haptic] vibrate"); }
        public static void iOSInitializeHaptics() { }
        public static void iOSReleaseHaptics() { }
    }
}
