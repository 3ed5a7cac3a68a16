// Stand-in for the vendor platform's root object (prefab Resources/LEGO/LegoRoot): its services are components on the same object.
using LEGO.Core;
using LEGO.Core.Configuration;
using LEGO.Core.UI;
using UnityEngine;

/// <summary>
/// The launch scene holds one; it lives on across scene loads.
/// </summary>
public class LegoRoot : MonoBehaviour
{
    public static LegoRoot Instance { get; private set; }

    public ConfigurationManager configurationManager
    {
        get { return GetComponent<ConfigurationManager>(); }
    }

    public ResourcesManager resourcesManager
    {
        get { return GetComponent<ResourcesManager>(); }
    }

    public IIntegrationHubUIService integrationHubUIService
    {
        get { return GetComponent<IIntegrationHubUIService>(); }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
