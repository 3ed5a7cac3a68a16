/*
 * Keeps this GameObject alive across scene loads from Awake onward; Unity applies this only to
 * root objects.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
