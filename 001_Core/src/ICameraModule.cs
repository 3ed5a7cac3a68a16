using UnityEngine;

/// <summary>
/// The camera rig and the game cameras it holds.
/// </summary>
public interface ICameraModule : IBaseModule
{
    float CamerasPositionZ { get; set; }
    GameObject CamerasObject { get; }

    void RegisterGameCamera(GameCamera cam);
    void UnregisterGameCamera(GameCamera cam);
}
