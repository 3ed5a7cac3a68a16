/*
 * Holds the rig prefab that CameraModule instantiates on initialization.
 */
using UnityEngine;

public class CameraModuleConfig : ScriptableObject
{
    [SerializeField] private GameObject camerasPrefab;
    
    public GameObject CamerasPrefab => camerasPrefab;
}
