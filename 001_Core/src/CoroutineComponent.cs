/*
 * Gives a lazily created, scene-persistent MonoBehaviour for running coroutines, with Instance
 * creating a runner object on first use.
 */
using UnityEngine;

public class CoroutineComponent : MonoBehaviour
{
    private static CoroutineComponent instance;
    public static CoroutineComponent Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject("CoroutineRunner");
                // AddComponent runs Awake at once on the new active object, which sets instance
                // before the getter returns.
                gameObject.AddComponent<CoroutineComponent>();
            }
            
            return instance;
        }
    }
    
    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
