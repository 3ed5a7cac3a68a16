/*
 * Holds project-wide UI defaults in a ScriptableObject asset that is reached through a lazily
 * loaded static instance. The first read of Instance loads the asset named "UI Settings" from a
 * Resources folder and caches it, and later reads return the cached object. Fields are edited in
 * the inspector and exposed read-only through getters. View calls ConditionalDebug with log text,
 * and because its body is empty those calls have no effect.
 */
using UnityEngine;

namespace Modules.UI
{
    [System.Serializable]
    [ExecuteInEditMode]
    public class UISettings : ScriptableObject
    {
        /// <summary>
        /// Default Singleton access
        /// </summary>
        static UISettings instance = null;
        /// <summary>
        /// If the asset is missing or is not a UISettings, the 'as' cast yields null, so Instance
        /// returns null and the load is tried again on the next access.
        /// </summary>
        public static UISettings Instance
        {
            get
            {
                if (instance == null)
                    instance = Resources.Load("UI Settings") as UISettings;

                return instance;
            }
        }

        /// <summary>
        /// Range limits the inspector value to 0 through 1; with no initializer the value starts at
        /// 0.
        /// </summary>
        [Header("Default Values")]
        [SerializeField, Range(0, 1)]
        float defaultCanvasScaleFactor;
        [SerializeField]
        Vector2 defaultCanvasReferenceResolution = new Vector2(1080, 1920);

        /// <summary>
        /// The two Assets paths are project paths; screensPrefabLoadPath has no Assets/Resources
        /// prefix, which is the form Resources.Load takes.
        /// </summary>
        [Header("Resources path")]
        [SerializeField]
        string screensPrefabPath = "Assets/Resources/Screens";
        [SerializeField]
        string screensPrefabLoadPath = "Screens";
        [SerializeField]
        string screensScriptPath = "Assets/Scripts/Screens";
        [SerializeField]
        TextAsset defaultScreenScriptTemplate;

        public static void ConditionalDebug(string text)
        {
        }

        #region Getters

        public float DefaultCanvasScaleFactor
        {
            get
            {
                return defaultCanvasScaleFactor;
            }
        }

        public string ScreensPrefabPath
        {
            get
            {
                return screensPrefabPath;
            }
        }

        public string ScreensPrefabLoadPath
        {
            get
            {
                return screensPrefabLoadPath;
            }
        }

        public string ScreensScriptPath
        {
            get
            {
                return screensScriptPath;
            }
        }

        public TextAsset DefaultScreenScriptTemplate
        {
            get
            {
                return defaultScreenScriptTemplate;
            }
        }

        public Vector2 DefaultCanvasReferenceResolution
        {
            get
            {
                return defaultCanvasReferenceResolution;
            }
        }

        #endregion
    }
}
