using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenvaRio;

/// <summary>
/// Drives the toy train through a PhysicalTrainController for the connected hub, or a fake train
/// when none is connected. It keeps the in-app speed that moves the camera rig, the tacho count,
/// and the hub's alerts.
/// </summary>
public class TrainControllerModule : BaseModule, ITrainControllerModule
{
    /// <summary>
    /// How fast the in-app speed eases to the commanded one, in full speeds per second.
    /// </summary>
    private const float Acceleration = 2f;
    /// <summary>
    /// Tacho counts per second of the fake train at full speed.
    /// </summary>
    private const float FakeTachoCountPerSecond = 20f;
    /// <summary>
    /// At or below this battery percentage the hub counts as having a low-voltage alert.
    /// </summary>
    private const int LowBatteryPercentage = 10;
    private const string AlertTermFormat = "Text Strings/ErrorHandling/{0}/{1}";

    public event Action OnTrainDeviceConnected = () => { };
    public event Action OnTrainDeviceDisconnected = () => { };
    public event Action<HubAlertType, bool> OnDeviceAlertReceived = (a, b) => { };
    public event Action<float> OnTrainMoved = (a) => { };

    private TrainConfig config;
    private PhysicalTrainController physicalTrain;
    private bool isFakeTrain;
    private bool useTachoSensor;
    private float fakeTachoCount;

    private float targetSpeed;
    private float currentSpeed;
    private Coroutine impulseCoroutine;

    /// <summary>
    /// Speed last reported by the toy's move sensor, on the toy's own scale.
    /// </summary>
    private float deviceSpeed;
    /// <summary>
    /// Set once the toy has come to rest after a stop, so only a new push restarts it.
    /// </summary>
    private bool toyRestedSinceStop;
    private float toyHeldTime;

    private readonly List<HubAlertType> activeAlerts = new List<HubAlertType>();

    public TrainControllerModule(string moduleConfigPath) : base(moduleConfigPath)
    {
    }

    public TrainConfig Config => config;

    public bool HasDeviceConnected => isFakeTrain || (physicalTrain != null && physicalTrain.HasDeviceConnected());

    public bool TrainIsConnected => physicalTrain != null && physicalTrain.HasDeviceConnected() && physicalTrain.Device.State == DeviceState.InterrogationFinished;

    public bool IsFakeTrain => isFakeTrain;

    /// <summary>
    /// Whether the device list shows each hub's short id: in development builds.
    /// </summary>
    public bool ShowDebugId => Debug.isDebugBuild;

    public float CurrentSpeed => currentSpeed;

    public float InAppSpeed => currentSpeed * config.InAppSpeedFactor;

    public bool IsIdleInApp => Mathf.Abs(InAppSpeed) < config.StartStopThresholdInApp;

    public int ToyTrainTachoWheelCount { get; set; }

    protected override void Initialize_Internal()
    {
        config = Resources.Load(moduleConfigPath) as TrainConfig;

        // A hub that drops out leaves the connected state, and its controller is dropped with it.
        GameEngine.Module<IBluetoothConnectionModule>().OnConnectionState += OnConnectionState;
    }

    private void OnConnectionState(BluetoothConnectionModule.ConnectionState state)
    {
        if (state == BluetoothConnectionModule.ConnectionState.NotConnected && physicalTrain != null && !TrainIsConnected)
        {
            SetUpTrainDevice(null);
        }
    }

    public void SetUpTrainDevice(ILEGODevice device)
    {
        bool hadDevice = physicalTrain != null;
        if (hadDevice)
        {
            physicalTrain.RemoveListeners();
            physicalTrain = null;
        }

        StopImpulse();
        isFakeTrain = false;
        activeAlerts.Clear();

        if (device == null)
        {
            if (hadDevice)
            {
                OnTrainDeviceDisconnected();
            }
            return;
        }

        physicalTrain = new PhysicalTrainController();
        physicalTrain.SetMoveSensorMode(MoveSensorMode);
        physicalTrain.Init(device);

        OnTrainDeviceConnected();
    }

    public void SetupFakeTrain()
    {
        isFakeTrain = true;
    }

    /// <summary>
    /// Drops the hub at once, then asks it to disconnect.
    /// </summary>
    public void DisconnectTrainDevice()
    {
        if (physicalTrain == null)
        {
            return;
        }

        ILEGODevice device = physicalTrain.Device;
        SetUpTrainDevice(null);
        LEGODeviceManager.Instance.DisconnectDevice(device);
    }

    public void SetTrainUseTachoSensor(bool useTachoSensor)
    {
        this.useTachoSensor = useTachoSensor;
        if (physicalTrain != null)
        {
            physicalTrain.SetMoveSensorMode(MoveSensorMode);
        }
    }

    private LEGOMoveSensor.LEMoveSensorMode MoveSensorMode =>
        useTachoSensor ? LEGOMoveSensor.LEMoveSensorMode.Count : LEGOMoveSensor.LEMoveSensorMode.Speed;

    /// <summary>
    /// The hub's motor gets the speed scaled by the direction's cap. Starting from a stop, unless
    /// the toy started itself, it first gets a short impulse to get going; an immediate stop brakes.
    /// </summary>
    public void SetSpeed(float speed, bool fromToy, bool immediate = false)
    {
        bool isStarting = targetSpeed == 0 && speed != 0;
        targetSpeed = Mathf.Clamp(speed, -1f, 1f);
        toyHeldTime = 0;
        if (targetSpeed == 0)
        {
            toyRestedSinceStop = false;
        }

        if (immediate)
        {
            currentSpeed = targetSpeed;
        }

        StopImpulse();
        if (physicalTrain == null)
        {
            return;
        }

        float power = targetSpeed * (targetSpeed > 0 ? config.MaxForwardSpeed : config.MaxBackwardSpeed);
        if (immediate && targetSpeed == 0)
        {
            physicalTrain.SendBrakeCommand();
        }
        else if (isStarting && !fromToy && config.ImpulseDuration > 0)
        {
            impulseCoroutine = CoroutineRunner(Impulse(power));
        }
        else
        {
            physicalTrain.SetSpeed(power);
        }
    }

    private IEnumerator Impulse(float power)
    {
        physicalTrain.SetSpeed(Math.Sign(power) * config.ImpulseSpeed);
        yield return new WaitForSeconds(config.ImpulseDuration);

        impulseCoroutine = null;
        if (physicalTrain != null)
        {
            physicalTrain.SetSpeed(power);
        }
    }

    private void StopImpulse()
    {
        if (impulseCoroutine != null)
        {
            GameEngine.CoroutineStopper(impulseCoroutine);
            impulseCoroutine = null;
        }
    }

    public void ResetTrainValues()
    {
        StopImpulse();
        targetSpeed = 0;
        currentSpeed = 0;
        fakeTachoCount = 0;
        ToyTrainTachoWheelCount = 0;
        toyHeldTime = 0;
    }

    public void Update()
    {
        float deltaTime = Time.deltaTime;

        // The toy's own speed is known only while the move sensor reports speed.
        if (physicalTrain != null && !useTachoSensor)
        {
            UpdateToyControl(deltaTime);
        }

        float step = Acceleration * deltaTime;
        currentSpeed += Mathf.Clamp(targetSpeed - currentSpeed, -step, step);

        if (isFakeTrain)
        {
            // Like the toy's, the count grows with the distance run either way.
            fakeTachoCount += Mathf.Abs(currentSpeed) * FakeTachoCountPerSecond * deltaTime;
            ToyTrainTachoWheelCount = Mathf.RoundToInt(fakeTachoCount);
        }

        MoveCameras(InAppSpeed * deltaTime);
    }

    /// <summary>
    /// A stopped toy that is pushed drives on in that direction, unless auto push is blocked; a
    /// driving toy held still for HoldToStopTime stops.
    /// </summary>
    private void UpdateToyControl(float deltaTime)
    {
        bool toyIsMoving = Mathf.Abs(deviceSpeed) >= config.StartStopThresholdToy;

        if (targetSpeed == 0)
        {
            if (!toyIsMoving)
            {
                toyRestedSinceStop = true;
            }
            else if (toyRestedSinceStop && !config.BlockAutoPush)
            {
                SetSpeed(Math.Sign(deviceSpeed), true);
            }
        }
        else
        {
            toyHeldTime = toyIsMoving ? 0 : toyHeldTime + deltaTime;
            if (toyHeldTime >= config.HoldToStopTime)
            {
                SetSpeed(0, true);
            }
        }
    }

    /// <summary>
    /// Moves the camera rig along z when the current minigame moves its camera. Past ResetPositionZ
    /// the rig is taken back by that distance and OnTrainMoved tells the scenery to follow.
    /// </summary>
    private void MoveCameras(float distance)
    {
        MinigameConfig minigameConfig = GameEngine.Module<IMinigameModule>().CurrentConfig;
        if (minigameConfig == null || !minigameConfig.CameraMove || distance == 0)
        {
            return;
        }

        ICameraModule cameraModule = GameEngine.Module<ICameraModule>();
        float positionZ = cameraModule.CamerasPositionZ + distance;
        if (config.ResetPositionZ > 0 && Mathf.Abs(positionZ) >= config.ResetPositionZ)
        {
            float shift = -Math.Sign(positionZ) * config.ResetPositionZ;
            positionZ += shift;
            OnTrainMoved(shift);
        }
        cameraModule.CamerasPositionZ = positionZ;
    }

    public Coroutine PlaySequence(MinigameEventMove move)
    {
        return CoroutineRunner(WaitUntilTargetCount(move, ToyTrainTachoWheelCount + move.WheelCountPerTrack));
    }

    /// <summary>
    /// The distance is taken either way from the start count. A math move keeps driving for its
    /// next step; any other move stops at the end.
    /// </summary>
    public IEnumerator WaitUntilTargetCount(MinigameEventMove move, int targetCount)
    {
        int startCount = ToyTrainTachoWheelCount;
        int distance = Math.Abs(targetCount - startCount);
        float direction = move.SetDirection == MinigameEventMove.Direction.Backward ? -1f : 1f;

        SetSpeed(direction * move.Speed, false);

        while (Math.Abs(ToyTrainTachoWheelCount - startCount) < distance)
        {
            yield return null;
        }

        if (!move.IsMath)
        {
            SetSpeed(0, false);
        }
    }

    public void PlaySound(LEGOSoundPlayer.LESoundPlayerSound sound)
    {
        if (physicalTrain != null)
        {
            physicalTrain.PlaySound(sound);
        }
    }

    public void SetLightColor(int colorIndex)
    {
        if (physicalTrain != null)
        {
            physicalTrain.SetLightColor(colorIndex);
        }
    }

    public bool HasAlerts(ref string titleId, ref string messageId)
    {
        if (activeAlerts.Count == 0)
        {
            return false;
        }

        titleId = string.Format(AlertTermFormat, activeAlerts[0], "titleID");
        messageId = string.Format(AlertTermFormat, activeAlerts[0], "txtID");
        return true;
    }

    /// <summary>
    /// A low battery is shown like the hub's own low-voltage alert.
    /// </summary>
    public void SetBatteryLevel(int percentage)
    {
        bool isLow = percentage <= LowBatteryPercentage;
        if (isLow != activeAlerts.Contains(HubAlertType.LowVoltage))
        {
            NotifyAlert(HubAlertType.LowVoltage, isLow);
        }
    }

    public void NotifyAlert(HubAlertType alert, bool isActive)
    {
        activeAlerts.Remove(alert);
        if (isActive)
        {
            activeAlerts.Add(alert);
        }

        OnDeviceAlertReceived(alert, isActive);
    }

    public void SetSpeedFromDevice(float speed)
    {
        deviceSpeed = speed;
    }

    /// <summary>
    /// A reading of no tag is not a scan.
    /// </summary>
    public void ColorTagScan(ColorTag color)
    {
        BaseMinigame minigame = GameEngine.Module<IMinigameModule>().CurrentMinigame;
        if (color != ColorTag.None && minigame != null)
        {
            minigame.OnColorTagScanned(color);
        }
    }
}
