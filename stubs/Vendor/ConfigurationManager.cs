// Stand-in for the vendor configuration service: the application configuration comes from a local settings file, not a server.
using System;
using System.Collections;
using LEGO.Configuration.Data;
using UnityEngine;

namespace LEGO.Configuration.Data
{
    [Serializable]
    public class ApplicationConfiguration
    {
        public bool KillSwitch;
    }
}

namespace LEGO.Core.Configuration
{
    /// <summary>
    /// Reads Resources/LEGO/ApplicationConfiguration (JSON text; defaults when it is missing) on
    /// Awake, and raises FinalApplicationConfigurationLoaded once, a frame after Start.
    /// </summary>
    public class ConfigurationManager : MonoBehaviour
    {
        private const string SettingsPath = "LEGO/ApplicationConfiguration";

        public ApplicationConfiguration applicationConfiguration { get; private set; }

        public event Action<ApplicationConfiguration> FinalApplicationConfigurationLoaded;

        private void Awake()
        {
            TextAsset settings = Resources.Load<TextAsset>(SettingsPath);
            applicationConfiguration = settings != null
                ? JsonUtility.FromJson<ApplicationConfiguration>(settings.text)
                : new ApplicationConfiguration();
        }

        private void Start()
        {
            StartCoroutine(RaiseLoaded());
        }

        private IEnumerator RaiseLoaded()
        {
            yield return null;
            if (FinalApplicationConfigurationLoaded != null)
            {
                FinalApplicationConfigurationLoaded(applicationConfiguration);
            }
        }
    }
}
