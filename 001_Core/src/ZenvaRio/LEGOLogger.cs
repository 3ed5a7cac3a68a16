using System;
using UnityEngine;

namespace ZenvaRio
{
    public class LEGOLogger
    {
        [Serializable]
        public class LogMessage
        {
            public string Message;
            public int Level;
        }

        public enum LEGOLogLevel
        {
            Verbose,
            Debug,
            Info,
            Warn,
            Error,
            Fatal
        };

        static void LEGOLogger_setLogLevel(int level)
        {
            LEGOPlatformUtils.Android.PerformLoggerAction(javaObject =>
            {
                javaObject.Call("setLogLevel", level);
                return null;
            });
        }

        static void LEGOLogger_setLogCallbacksEnabled(bool enabled)
        {
            LEGOPlatformUtils.Android.PerformLoggerAction(javaObject =>
            {
                javaObject.Call("setLogCallbacksEnabled", enabled);
                return null;
            });
        }

        public static void SetLogLevel(LEGOLogLevel level)
        {
            LEGOLogger_setLogLevel((int) level);
        }

        public static void SetLogCallbacksEnabled(bool enabled)
        {
            LEGOLogger_setLogCallbacksEnabled(enabled);
        }

        public static Action<LEGOLogLevel, string> OnLogMessage { get; set; }

        public static void LELoggerDidLogMessage(string jsonData)
        {
            try
            {
                var logMessage = JsonUtility.FromJson<LogMessage>(jsonData);
                if (OnLogMessage != null)
                {
                    OnLogMessage((LEGOLogLevel) logMessage.Level, logMessage.Message);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Could not parse log message from SDK as json: " + jsonData +
                                 "\nFailed with exception: " + e.Message);
            }
        }
    }

    internal static class LEGOPlatformUtils
    {
        public static void Initialize()
        {
            Android.Initialize();
        }

        public static void Update()
        {
            //nothing to update for android
        }

        public static void Dispose()
        {
            //nothing to dispose for android
        }

        public static class Android
        {
            private static int mainThreadId;

            public static void Initialize()
            {
#if UNITY_ANDROID && !UNITY_EDITOR
      mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

      // Call Initialize on the java side
      PerformDeviceManagerAction(true, deviceManagerWrapper => { return null; });
#endif
            }

            public delegate object JNIAction (AndroidJavaObject javaObject);

            public static object PerformDeviceManagerAction(bool onMainThread, JNIAction action)
            {
                if (IsBackgroundThread())
                {
                    AndroidJNI.AttachCurrentThread();
                }

                try
                {
                    using (var deviceManagerWrapperClass = new AndroidJavaClass("dk.lego.devicesdk.unity.LegoDeviceManagerWrapperImpl"))
                    {
                        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                        using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            AndroidJavaObject application = currentActivity.Call<AndroidJavaObject>("getApplication");
                            AndroidJavaObject deviceManagerWrapper = deviceManagerWrapperClass.CallStatic<AndroidJavaObject>("getInstance");

                            deviceManagerWrapper.Call("setApplication", application);
                            application.Dispose();

                            if (onMainThread)
                            {
                                currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(
                                    () =>
                                    {
                                        //NOTE: Ensure that our using statements encompass our entire java handling so that the wrapper populated in the java method short-circuit
                                        //      callback mechanism has had a chance to be killed before going out of scope here.
                                        using (deviceManagerWrapper)
                                        {
                                            action(deviceManagerWrapper);
                                        }
                                    }
                                ));

                                //Return Null rather than hard-crashing naively in C-sharp as we're not prepared to handle onMainThread with return values
                                return null;
                            }
                            else
                            {
                                using (deviceManagerWrapper)
                                {
                                    return action(deviceManagerWrapper);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (IsBackgroundThread())
                    {
                        AndroidJNI.DetachCurrentThread();
                    }
                }
            }

            public static object PerformDeviceAction(JNIAction action)
            {
                return PerformWrapperAction("dk.lego.devicesdk.unity.LegoDeviceWrapperImpl", action);
            }

            public static object PerformServiceAction(JNIAction action)
            {
                return PerformWrapperAction("dk.lego.devicesdk.unity.LegoServiceWrapperImpl", action);
            }

            public static object PerformLoggerAction(JNIAction action)
            {
                return PerformWrapperAction("dk.lego.devicesdk.unity.LegoLoggerWrapperImpl", action);
            }

            public static object PerformNativeAction(JNIAction action)
            {
                return PerformWrapperAction("dk.lego.devicesdk.unity.LegoNativeWrapperImpl", action);
            }

            private static object PerformWrapperAction(string wrapperClassName, JNIAction action)
            {
#if UNITY_ANDROID && !UNITY_EDITOR
      
      if (IsBackgroundThread()) {
        AndroidJNI.AttachCurrentThread();
      }

      try {
        using (AndroidJavaClass cls = new AndroidJavaClass(wrapperClassName)) {
          using (AndroidJavaObject wrapper = cls.CallStatic<AndroidJavaObject>("getInstance")) {
            return action(wrapper);           
          }
        }
      } finally {
        if (IsBackgroundThread()) {
          AndroidJNI.DetachCurrentThread();
        }
      }
#else
                return default(object);
#endif
            }

            private static bool IsBackgroundThread()
            {
                return (System.Threading.Thread.CurrentThread.ManagedThreadId != mainThreadId);
            }
        } //Android

        
    }
}
