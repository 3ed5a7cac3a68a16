/*
 * Keeps one scene object alive across scene loads and reaches it through a lazily found static
 * accessor; its tracking calls write to the Unity console when verbose logging is enabled in the
 * inspector.
 */
using LEGO.Tracking;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    [SerializeField]
    private bool verboseEnabled = false;
    private static AnalyticsManager instance;
    private static ITrackingService tracker;

    public static AnalyticsManager Instance
    {
        get
        {
            // The scene search runs again whenever the cached reference is null or destroyed, and
            // the accessor returns null if no instance exists.
            if (instance == null)
            {
                instance = FindObjectOfType<AnalyticsManager>();
            }

            return instance;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    private void Start ()
    {
        Debug.Log("Initialize Analytics Manager");
    }
	
    public void TrackState(string state)
    {
        if (verboseEnabled)
            Debug.Log("TrackState: " + state);
    }

    public void TrackCustom(string customName, Dictionary<string, string> data)
    {
        if (verboseEnabled)
        {
            string toLog = "TrackCustom: " + customName + "\n";
            // Each pair adds one line, so {"level":"3"} appends "level / 3".
            foreach (KeyValuePair<string, string> kvp in data)
            {
                toLog += kvp.Key + " / " + kvp.Value + "\n";
            }
            Debug.Log(toLog);
        }
    }
}
