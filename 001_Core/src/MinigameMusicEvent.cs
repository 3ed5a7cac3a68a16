/*
 * Asset for one music event: a prefab loaded from Resources by path on every Prefab read, its
 * scale, position and orientation, and a scream amount.
 */
using UnityEngine;

[CreateAssetMenu]
public class MinigameMusicEvent : ScriptableObject
{
    [SerializeField]
    string prefabPath;

    [SerializeField]
    Vector3 scale;

    [SerializeField]
    Vector3 position;

    [SerializeField]
    Vector3 orientation;

    [SerializeField]
    int screamAmount;

    public GameObject Prefab
    {
        get
        {
            // No caching, so each read loads again, and an empty or wrong path gives null.
            return Resources.Load<GameObject>(prefabPath);
        }
    }

    public Vector3 Scale
    {
        get
        {
            return scale;
        }
    }

    public Vector3 Position
    {
        get
        {
            return position;
        }
    }

    public Vector3 Orientation
    {
        get
        {
            return orientation;
        }
    }

    public int ScreamAmount
    {
        get
        {
            return screamAmount;
        }
    }
}
