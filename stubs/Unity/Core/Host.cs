// Stand-in for the Unity player's host side: the test or player drives frames, input and the world through this class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Fixed frame length, 1/30 s.</summary>
        public const float FrameDelta = 1f / 30f;
        internal static readonly List<Action> nextFrame = new List<Action>();
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>What Input.location.isEnabledByUser answers.</summary>
        public static bool LocationEnabledByUser { get; set; } = true;
        /// <summary>Raised by Reset, after the world is cleared, for the other stand-in areas.</summary>
        internal static event Action Resetting;

        /// <summary>A fresh world: every object destroyed (DontDestroyOnLoad too), no coroutines, time 0, no input.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Scheduler.Reset();
            nextFrame.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            AssetLoader.ClearCache();
            Random.InitState(0);
            SceneManagement.SceneManager.Reset();
            OpenedUrls.Clear();
            QuitRequested = false;
            LocationEnabledByUser = true;
            Resetting?.Invoke();
        }

        public static void Step(int frames = 1)
        {
            for (var i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Steps the frames that cover this many seconds.</summary>
        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / FrameDelta - 1e-3));

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void NextFrame(Action action) => nextFrame.Add(action);

        /// <summary>The key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.pressed.Add(key);
        public static void HoldKey(KeyCode key, bool down) { if (down) Input.held.Add(key); else Input.held.Remove(key); }
        /// <summary>These touches are the input of the next frame.</summary>
        public static void SetTouches(params Touch[] touches) => Input.pendingTouches = touches;

        /// <summary>The app loses or regains focus: OnApplicationPause(!focus) and OnApplicationFocus(focus) on every active behaviour.</summary>
        public static void ApplicationFocus(bool focus)
        {
            foreach (var b in Engine.objects.ToList().Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                Messages.Call(b, "OnApplicationPause", !focus, true);
                Messages.Call(b, "OnApplicationFocus", focus, true);
            }
        }
    }
}
