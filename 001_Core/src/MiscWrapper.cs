/*
 * Static wrappers that reach Android system information and a project Java bridge class through
 * JNI. The bridge class is created by the static initializer on first use of MiscWrapper, and
 * every call crosses into Java.
 */
using UnityEngine;

public class MiscWrapper
{
	// Wrapper class used to set and read misc platform specific functionalities

	static AndroidJavaClass androidBridge = new AndroidJavaClass("com.torrotor.Utils.AndroidBridge");

	public static string GetLocaleCode()
	{
		// The using blocks dispose both JNI references; Locale.toString gives forms such as en_US.
		using (AndroidJavaClass javaLocale = new AndroidJavaClass("java/util/Locale"))
		using (AndroidJavaObject locale = javaLocale.CallStatic<AndroidJavaObject>("getDefault"))
		{
			return locale.Call<string>("toString");
		}
	}

	public static bool IsPowerSaverOn()
	{
		return androidBridge.CallStatic<bool>("IsPowerSaverOn");
	}

	/// <summary>
	/// Calls the native android request permission method with the callback gameobject and method names
	/// </summary>
	public static void RequestAndroidPermissions(string[] permissions, string callbackObjectName, string callbackMethodName)
	{
		// Permissions are joined with '/' into one string, so {"A","B"} is sent as "A/B"; the
		// callback object and method names are passed as given.
		androidBridge.CallStatic("RequestPermission", new object[] { string.Join ("/", permissions),  callbackObjectName,callbackMethodName });
	}

	/// <summary>
	/// Checks if it is necessary to request permission
	/// </summary>
	public static bool ShouldRequestAndroidPermissions(string[] permissions)
	{
		// This uses the same '/'-joined permission string as RequestAndroidPermissions.
		return androidBridge.CallStatic<bool>("ShouldRequestPermission", new object[] { string.Join ("/", permissions)});
	}

	public static int GetApiLevel()
	{
		// This reads Build.VERSION.SDK_INT, the device's Android API level, and disposes the class
		// reference afterwards.
		using (var version = new AndroidJavaClass ("android.os.Build$VERSION"))
			return version.GetStatic<int>("SDK_INT");
	}

	public static bool IsAutoRotationLock()
	{
		return androidBridge.CallStatic<bool>("IsAutoRotationLock");
	}

	public static bool IsBluetoothEnabled()
	{
		return androidBridge.CallStatic<bool>("IsBluetoothEnabled");
	}

	public static void ADBMobile_OverrideConfigPath( string filePath)
	{}

	public static void RegisterBluetoothStateChangedCallback(string callbackObjectName, string callbackMethodName)
	{
		object[] parameters = new object[]{callbackObjectName,callbackMethodName};
		// The object and method names are passed through unchanged, as in
		// RequestAndroidPermissions.
		androidBridge.CallStatic("RegisterBluetoothStateChangedCallback", parameters);
	}

	public static void UnregisterBluetoothStateCallback()
	{
		androidBridge.CallStatic("UnregisterBluetoothStateChangedCallback");
	}
}
