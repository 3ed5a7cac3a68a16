using System;
using System.Collections.Generic;
using ZenvaRio;

/// <summary>
/// Scans for hubs, keeps the detected ones and follows the connection state.
/// </summary>
public interface IBluetoothConnectionModule : IBaseModule
{
    event Action<ILEGODevice> OnDeviceDisconnected;
    event Action<ILEGODevice> OnDeviceConnected;
    event Action OnDeviceStateChanged;
    event Action OnNewDeviceDetected;
    event Action<BluetoothConnectionModule.ConnectionState> OnConnectionState;

    /// <summary>
    /// Keyed by device ID; callers may remove entries.
    /// </summary>
    Dictionary<string, BluetoothConnectionModule.DeviceInfo> DetectedDevices { get; }
    bool IsBluetoothEnabled { get; }
    bool IsBluetoothNotConnected { get; }
    bool IsInterrogating { get; }
    string attemptingConnectionID { get; set; }

    bool DoesBluetoothHasError();
    void StartScanning();
}
