/*
 * Opens a web address on Android in a Custom Tab through Unity's Java interop. It gets the current
 * activity from UnityPlayer, builds a CustomTabsIntent, turns the string into an android.net.Uri
 * and launches it. Open simply forwards to LaunchUrl.
 */
using System;
using UnityEngine;

namespace SmartWebBrowser
{
    public class WebBrowser
    {
        public static void LaunchUrl(string url)
        {
            // Each Java proxy sits in a using block, so its reference is released when the call
            // ends.
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Construction throws if the support custom tabs class is not present at
                    // runtime.
                    using (var builder = new AndroidJavaObject("android.support.customtabs.CustomTabsIntent$Builder"))
                    {
                        using (var customTabsIntent = builder.Call<AndroidJavaObject>("build"))
                        {
                            using (var uriClass = new AndroidJavaClass("android.net.Uri"))
                            {
                                using (var javaUri = uriClass.CallStatic<AndroidJavaObject>("parse", url))
                                {
                                    UnityEngine.Debug.Log("URL = " + url);
                                    customTabsIntent.Call("launchUrl", activity, javaUri);
                                }
                            }
                        }
                    }
                }
            }
        }


        public static void Open(string url)
        {
            
            LaunchUrl(url);
        }

        public static void DismissNativeView()
        {
        
        }
    }
}
