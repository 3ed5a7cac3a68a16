using UnityEngine;

/// <summary>
/// Finds an existing T in the scene or creates a new object for it on first access.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            // Returns null once the application is quitting, so no new object is created while
            // objects are being torn down. An instance destroyed during play is found or created
            // again.
            if (applicationIsQuitting == true) {
                return null;
            }

            lock (_lock) {
                if (_instance == null) {
                    _instance = (T)FindObjectOfType(typeof(T));

                    if (_instance == null) {
                        var newObject = new GameObject ();
                        _instance = newObject.AddComponent<T> ();
                        newObject.name = typeof(T).ToString ();
                    }
                }

                return _instance;
            }
        }
    }

	public void OnApplicationQuit()
	{
        // Set at quit only, after which Instance returns null for the rest of the session.
        applicationIsQuitting = true;
	}
}
