using UnityEngine;

public class UniqueObject : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(gameObject);
        // Another active object with the same name means this is a copy, so the copy destroys
        // itself. It is looked for among all of them, since Find may return this object itself.
        GameObject otherGo = System.Array.Find((GameObject[])FindObjectsOfType(typeof(GameObject)), go => go != gameObject && go.name == gameObject.name);
        if (otherGo)
            GameObject.Destroy(gameObject);
    }
}
