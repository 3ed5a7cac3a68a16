/*
 * Holds references to configuration assets and UI objects, set through private serialized fields
 * in the Unity Inspector, and exposes each through a read-only property so other code reads them
 * from this one component. No field is assigned here, so one left unset in the Inspector reads as
 * null through its property. GetFlag maps a locale name to the flag sprite configured for it.
 */
using UnityEngine;
using LEGO.Core.UI;
using LEGO.Core.Localization;
using LEGO.Core.UI.ParentalGate;

namespace LEGO.Core
{
    public class ResourcesManager : MonoBehaviour
    {
        /// <summary>
        /// Serialized so the reference can be set in the Inspector while staying private to code.
        /// </summary>
        [SerializeField]
        private LEGOFixedSettingsInstaller _legoSettings;
        [SerializeField]
        private LocalizationConfiguration _localizationConfiguration;
        [SerializeField]
        private CoreConfiguration _coreConfiguration;
        [SerializeField]
        private UiConfiguration _uiConfiguration;
        [SerializeField]
        private ServicesConfiguration _servicesConfiguration;
        [SerializeField]
        private MainWindowController _windowController;
        [SerializeField]
        private StartButton _startButton;
        [SerializeField]
        private AlertPopup _alertPopup;
        [SerializeField]
        private ParentalGate _parentalGatePrefab;
        [SerializeField]
        private ParentalGatePage _parentalGatePagePrefab;
        [SerializeField]
        private DialogPanel _dialogPrefab;
        
        public CoreConfiguration CoreConfiguration
        {
            get { return _coreConfiguration; }
        }
        
        public ServicesConfiguration ServicesConfiguration
        {
            get { return _servicesConfiguration; }
        }
        
        public LocalizationConfiguration LocalizationConfiguration
        {
            get { return _localizationConfiguration; }
        }

        public LEGOFixedSettingsInstaller LegoSettings
        {
            get { return _legoSettings; }
        }

        public MainWindowController WindowController
        {
            get { return _windowController; }
        }

        public StartButton StartButton
        {
            get { return _startButton; }
        }

        public UiConfiguration UiConfiguration
        {
            get { return _uiConfiguration; }
        }

        public AlertPopup AlertPopup
        {
            get { return _alertPopup; }
        }

        /// <summary>
        /// Returns the stored reference itself; no copy or new instance is made here.
        /// </summary>
        public ParentalGate ParentalGate
        {
            get { return _parentalGatePrefab; }
        } 
        
        public ParentalGatePage ParentalGatePage
        {
            get { return _parentalGatePagePrefab; }
        }

        public DialogPanel DialogPrefab
        {
            get { return _dialogPrefab; }
        }

        /// <summary>
        /// Scans SupportedLocales in order and returns the Flag of the first entry whose Locale
        /// equals localeName, so with duplicate locales the earliest wins. Returns null when
        /// nothing matches. localeName must not be null, since Equals is called on it.
        /// </summary>
        public Sprite GetFlag(string localeName)
        {
            for (int i = 0; i < _localizationConfiguration.SupportedLocales.Length; i++)
            {
                if (localeName.Equals(_localizationConfiguration.SupportedLocales[i].Locale))
                {
                    return _localizationConfiguration.SupportedLocales[i].Flag;
                }
            }
            return null;
        }
    }
}
