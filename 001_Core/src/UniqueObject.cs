using UnityEngine;

public class UniqueObject : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(gameObject);
        // Find may return this object itself; another active object with the same name means this
        // is a copy, so the copy destroys itself.
        GameObject otherGo = GameObject.Find(gameObject.name);
        if (otherGo && otherGo != gameObject)
            GameObject.Destroy(gameObject);
    }
}
