using UnityEngine;

/// <summary>
/// Game-wide settings, loaded by GameModule from its config path.
/// </summary>
public class GameModuleConfig : ScriptableObject
{
    [SerializeField] private string menuSceneName;
    /// <summary>
    /// Distance along z between two rails of the scenery.
    /// </summary>
    [SerializeField] private float distanceBetweenRail = 25f;
    [SerializeField] private bool allowPlayWithoutToy;

    public string MenuSceneName => menuSceneName;

    public float DistanceBetweenRail => distanceBetweenRail;

    public bool AllowPlayWithoutToy => allowPlayWithoutToy;
}
