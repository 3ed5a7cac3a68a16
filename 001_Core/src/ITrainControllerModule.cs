using System;
using System.Collections;
using UnityEngine;
using ZenvaRio;

/// <summary>
/// Drives the toy train, a connected hub or the fake train used when none is connected, and
/// reports its speed, tacho count, colour tags and alerts.
/// </summary>
public interface ITrainControllerModule : IBaseModule
{
    /// <summary>
    /// Raised when a hub is set up or dropped; the fake train raises neither.
    /// </summary>
    event Action OnTrainDeviceConnected;
    event Action OnTrainDeviceDisconnected;
    event Action<HubAlertType, bool> OnDeviceAlertReceived;
    /// <summary>
    /// Raised with the z shift applied to the camera rig when it is moved back towards the origin,
    /// so the scenery can follow.
    /// </summary>
    event Action<float> OnTrainMoved;

    TrainConfig Config { get; }
    /// <summary>
    /// True while a train is set up, the fake train included.
    /// </summary>
    bool HasDeviceConnected { get; }
    /// <summary>
    /// True only while a real hub is set up and still connected.
    /// </summary>
    bool TrainIsConnected { get; }
    bool IsFakeTrain { get; }
    bool ShowDebugId { get; }
    /// <summary>
    /// The train's speed, from -1 (full backward) to 1 (full forward).
    /// </summary>
    float CurrentSpeed { get; }
    /// <summary>
    /// The speed in scene units per second, signed like CurrentSpeed.
    /// </summary>
    float InAppSpeed { get; }
    bool IsIdleInApp { get; }
    int ToyTrainTachoWheelCount { get; set; }

    /// <summary>
    /// A null device drops the current one.
    /// </summary>
    void SetUpTrainDevice(ILEGODevice device);
    void SetupFakeTrain();
    void DisconnectTrainDevice();
    void SetTrainUseTachoSensor(bool useTachoSensor);
    /// <summary>
    /// speed is from -1 to 1. fromToy marks a change the toy itself started; immediate sets the
    /// in-app speed at once instead of easing to it, and a stop then brakes the toy.
    /// </summary>
    void SetSpeed(float speed, bool fromToy, bool immediate = false);
    void ResetTrainValues();
    /// <summary>
    /// Runs once per frame while a minigame HUD is up.
    /// </summary>
    void Update();

    /// <summary>
    /// Drives the train one track piece in the move's direction.
    /// </summary>
    Coroutine PlaySequence(MinigameEventMove move);
    /// <summary>
    /// Drives the train in the move's direction until the tacho count has moved as far from its
    /// value at the start as targetCount is.
    /// </summary>
    IEnumerator WaitUntilTargetCount(MinigameEventMove move, int targetCount);

    void PlaySound(LEGOSoundPlayer.LESoundPlayerSound sound);
    void SetLightColor(int colorIndex);
    /// <summary>
    /// Gives the title and message terms of the first active hub alert.
    /// </summary>
    bool HasAlerts(ref string titleId, ref string messageId);

    void SetBatteryLevel(int percentage);
    void NotifyAlert(HubAlertType alert, bool isActive);
    void SetSpeedFromDevice(float speed);
    void ColorTagScan(ColorTag color);
}
