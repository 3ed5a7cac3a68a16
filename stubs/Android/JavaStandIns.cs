// Stand-ins for the Java classes the game calls on Android: Locale, Build.VERSION, UnityPlayer and its activity, the game's AndroidBridge plugin, Custom Tabs and Uri.
using System;
using System.Globalization;

namespace UnityEngine.Android
{
    /// <summary>The default locale comes from the UNITY_LOCALE setting ("en_US"), else from the current culture.</summary>
    [JavaClass("java.util.Locale")]
    public sealed class LocaleStandIn
    {
        readonly string code;

        LocaleStandIn(string code) { this.code = code; }

        public static LocaleStandIn getDefault()
        {
            var code = Environment.GetEnvironmentVariable("UNITY_LOCALE");
            if (string.IsNullOrEmpty(code)) code = CultureInfo.CurrentCulture.Name.Replace('-', '_');
            return new LocaleStandIn(string.IsNullOrEmpty(code) ? "en_US" : code);
        }

        public string toString() => code;
    }

    /// <summary>The API level comes from the UNITY_ANDROID_SDK_INT setting, 28 by default.</summary>
    [JavaClass("android.os.Build$VERSION")]
    public static class BuildVersionStandIn
    {
        public static int SDK_INT => int.TryParse(Environment.GetEnvironmentVariable("UNITY_ANDROID_SDK_INT"), out var level) ? level : 28;
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayerStandIn
    {
        public static ActivityStandIn currentActivity { get; } = new ActivityStandIn();

        /// <summary>Delivered at the start of the next frame to GameObject.Find(obj), as SendMessage(method, arg).</summary>
        public static void UnitySendMessage(string obj, string method, string arg) => Host.NextFrame(() =>
        {
            var target = GameObject.Find(obj);
            if (target == null) Debug.LogWarning($"UnitySendMessage: object {obj} not found");
            else target.SendMessage(method, arg);
        });
    }

    [JavaClass("android.app.Activity")]
    public sealed class ActivityStandIn
    {
        readonly object application = new object();

        public bool moveTaskToBack(bool nonRoot) { Debug.Log("Android: the activity moves to the background"); return true; }

        public void runOnUiThread(AndroidJavaRunnable runnable) => runnable();

        public object getApplication() => application;
    }

    /// <summary>
    /// The game's own plugin. Bluetooth (on by default), the location permission (not granted by default) and the power
    /// saver (off) are state the host sets with Host.SetBluetooth/SetLocationPermission/SetPowerSaver. Only the location
    /// permission is modelled: a request waits for the host's answer.
    /// </summary>
    [JavaClass("com.torrotor.Utils.AndroidBridge")]
    public static class AndroidBridgeStandIn
    {
        public static bool BluetoothOn { get; internal set; } = true;
        public static bool LocationPermissionGranted { get; internal set; }
        public static bool PowerSaverOn { get; internal set; }
        internal static string bluetoothObject, bluetoothMethod, permissionObject, permissionMethod;

        public static bool IsPowerSaverOn() => PowerSaverOn;
        public static bool IsBluetoothEnabled() => BluetoothOn;
        public static bool IsAutoRotationLock() => false;
        public static bool ShouldRequestPermission(string permissions) => !LocationPermissionGranted;

        /// <summary>Granted at once if it already is; otherwise the system dialog takes the app's focus until the host answers
        /// ("GRANTED" or "DENIED").</summary>
        public static void RequestPermission(string permissions, string callbackObject, string callbackMethod)
        {
            if (LocationPermissionGranted) { UnityPlayerStandIn.UnitySendMessage(callbackObject, callbackMethod, "GRANTED"); return; }
            permissionObject = callbackObject;
            permissionMethod = callbackMethod;
            Host.ApplicationFocus(false);
        }

        /// <summary>Bluetooth changes are sent as "STATE_ON" or "STATE_OFF".</summary>
        public static void RegisterBluetoothStateChangedCallback(string callbackObject, string callbackMethod)
        {
            bluetoothObject = callbackObject;
            bluetoothMethod = callbackMethod;
        }

        public static void UnregisterBluetoothStateChangedCallback() => bluetoothObject = bluetoothMethod = null;

#pragma warning disable CA2255 // subscribes to Host.Resetting when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Host.Resetting += () =>
        {
            BluetoothOn = true;
            LocationPermissionGranted = PowerSaverOn = false;
            bluetoothObject = bluetoothMethod = permissionObject = permissionMethod = null;
        };
    }

    [JavaClass("android.support.customtabs.CustomTabsIntent$Builder")]
    public sealed class CustomTabsBuilderStandIn
    {
        public CustomTabsIntentStandIn build() => new CustomTabsIntentStandIn();
    }

    /// <summary>Opening a URL in a Custom Tab is recorded like Application.OpenURL (Host.OpenedUrls).</summary>
    [JavaClass("android.support.customtabs.CustomTabsIntent")]
    public sealed class CustomTabsIntentStandIn
    {
        public void launchUrl(object context, UriStandIn uri)
        {
            Host.OpenedUrls.Add(uri.toString());
            Console.WriteLine("Custom Tab: " + uri.toString());
        }
    }

    [JavaClass("android.net.Uri")]
    public sealed class UriStandIn
    {
        readonly string text;

        UriStandIn(string text) { this.text = text; }

        public static UriStandIn parse(string uriString) => new UriStandIn(uriString);

        public string toString() => text;
    }
}

namespace UnityEngine
{
    using UnityEngine.Android;

    public static partial class Host
    {
        /// <summary>Turns Bluetooth on or off; a change is sent to the game's registered callback.</summary>
        public static void SetBluetooth(bool on)
        {
            if (AndroidBridgeStandIn.BluetoothOn == on) return;
            AndroidBridgeStandIn.BluetoothOn = on;
            if (AndroidBridgeStandIn.bluetoothObject != null)
                UnityPlayerStandIn.UnitySendMessage(AndroidBridgeStandIn.bluetoothObject, AndroidBridgeStandIn.bluetoothMethod, on ? "STATE_ON" : "STATE_OFF");
        }

        /// <summary>
        /// Grants or refuses the location permission: a pending request's dialog is answered "GRANTED" or "DENIED"; with
        /// none, the user leaves the app for its settings. Either way the app gets its focus back a few frames later.
        /// </summary>
        public static void SetLocationPermission(bool granted)
        {
            if (AndroidBridgeStandIn.permissionObject == null) ApplicationFocus(false);
            AndroidBridgeStandIn.LocationPermissionGranted = granted;
            if (AndroidBridgeStandIn.permissionObject != null)
                UnityPlayerStandIn.UnitySendMessage(AndroidBridgeStandIn.permissionObject, AndroidBridgeStandIn.permissionMethod, granted ? "GRANTED" : "DENIED");
            AndroidBridgeStandIn.permissionObject = AndroidBridgeStandIn.permissionMethod = null;
            FocusBack(3);
        }

        /// <summary>The power saver has no change callback: the user switches it in the settings, away from the app, and the
        /// game reads it when it asks.</summary>
        public static void SetPowerSaver(bool on)
        {
            ApplicationFocus(false);
            AndroidBridgeStandIn.PowerSaverOn = on;
            FocusBack(3);
        }

        /// <summary>The user comes back to the app after this many frames, once the device's messages about the change
        /// (the hub SDK's Bluetooth state) have been delivered.</summary>
        static void FocusBack(int frames) => NextFrame(() => { if (frames > 1) FocusBack(frames - 1); else ApplicationFocus(true); });
    }
}
