/*
 * Tracks Bluetooth devices reported by the device manager, drives scanning, and keeps a three-step
 * connection state. Initialize_Internal subscribes to the manager's device and scan events and to
 * native adapter on/off callbacks. Those handlers update detectedDevices, connectionState and the
 * low-signal flag, then raise this module's events. Scans are started and stopped through
 * one-second and half-second coroutines whose handles are kept, so at most one of each is pending.
 * A device that finishes interrogation is handed to the train controller module, and losing a
 * connection queues a fresh scan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Interface;
using ZenvaRio;
using UnityEngine;

// This module handles comms with the bluetooth connection for the physical device

public class BluetoothConnectionModule : BaseModule, IBluetoothConnectionModule
{
    public enum ConnectionState
    {
        NotConnected,
        Connecting,
        Connected
    }
    
    /// <summary>
    /// One entry of detectedDevices: the device and the Time.time at which its latest state update
    /// arrived.
    /// </summary>
    public struct DeviceInfo
    {
        public ILEGODevice device;
        public float detectTime;
        
        public DeviceInfo(ILEGODevice device, float detectTime)
        {
            this.device = device;
            this.detectTime = detectTime;
        }
    }
    
    private const float DiscoveryPeriod = 5f; //seconds

    /// <summary>
    /// The empty default handlers mean each event holds a delegate even with no subscribers.
    /// </summary>
    public event System.Action<ILEGODevice> OnDeviceDisconnected = (a) => { };
    public event System.Action<ILEGODevice> OnDeviceConnected = (a) => { };
    public event System.Action OnDeviceStateChanged = () => { };
    public event System.Action OnNewDeviceDetected = () => { };
    public event System.Action<ConnectionState> OnConnectionState = (a) => { };

    public Dictionary<string, DeviceInfo> DetectedDevices => detectedDevices;

    /// <summary>
    /// Last scan state passed to Instance_OnScanStateUpdated; it is written after that handler has
    /// raised its event and queued coroutines, so subscribers still read the previous value.
    /// </summary>
    public DeviceManagerState lastState { get; private set; }
    public bool IsBluetoothEnabled => MiscWrapper.IsBluetoothEnabled();

    /// <summary>
    /// Setting the id also stamps Time.time; Instance_OnDeviceStateUpdated clears the id once an
    /// update for that device arrives more than 0.25 s after the stamp.
    /// </summary>
    public string attemptingConnectionID
    {
        get { return attemptingConnection; }
        set { attemptingConnection = value; attemptingConnectionTime = Time.time; }
    }

    public bool IsBluetoothConnected => connectionState == ConnectionState.Connected;
    public bool IsBluetoothNotConnected => connectionState == ConnectionState.NotConnected;

    public bool IsBluetoothLowSignal => isBluetoothLowSignal;
    /// <summary>
    /// True while connectionState is Connecting, which is set when a device enters the
    /// Interrogating state.
    /// </summary>
    public bool IsInterrogating => connectionState == ConnectionState.Connecting;

    /// <summary>
    /// Keyed by DeviceID; holds only devices of the checked system type whose latest state is not
    /// DisconnectedNotAdvertising.
    /// </summary>
    private Dictionary<string, DeviceInfo> detectedDevices = new Dictionary<string, DeviceInfo>();


    private bool isBluetoothLowSignal;
    private ConnectionState connectionState = ConnectionState.NotConnected;

    private const string bluetoothCallbackReceiverName = "BluetoothCallbackReceiver";
    private BluetoothCallbackReceiver bluetoothCallbackReceiver = null;
    private string lastConnectedDeviceId = string.Empty;
    private IUIModule uiModule;
    private string attemptingConnection;
    private float attemptingConnectionTime;
    private bool isScanning = false;

    /// <summary>
    /// Each handle is non-null from scheduling until its coroutine body ends, and every caller
    /// checks for null first, so at most one delayed scan and one delayed stop wait at a time.
    /// </summary>
    private Coroutine delayedScanCoroutine;
    private Coroutine delayedStopScanCoroutine;


    public BluetoothConnectionModule(string moduleConfigPath) : base(moduleConfigPath)
    {
    }

    /// <summary>
    /// The device manager is initialized before its Instance is subscribed to; the receiver's
    /// GameObject name and the method name BluetoothStateChanged are handed to MiscWrapper, so the
    /// object must keep the name bluetoothCallbackReceiverName.
    /// </summary>
    protected override void Initialize_Internal()
    {
        uiModule = GameEngine.Module<IUIModule>();
        LEGODeviceManager.Initialize();
        Log("Initialize bluetooth module - Bluetooth is enabled: " + IsBluetoothEnabled);
        LEGODeviceManager.Instance.OnDeviceStateUpdated += Instance_OnDeviceStateUpdated;
        LEGODeviceManager.Instance.OnScanStateUpdated += Instance_OnScanStateUpdated;
        // create Bluetooth callback object for android plugin
        GameObject bluetoothCallbackReceiverObj = new GameObject(bluetoothCallbackReceiverName);
        // DontDestroyOnLoad keeps the receiver across scene loads, so only Dispose removes it.
        GameObject.DontDestroyOnLoad(bluetoothCallbackReceiverObj);
        bluetoothCallbackReceiver = bluetoothCallbackReceiverObj.AddComponent<BluetoothCallbackReceiver>();
        bluetoothCallbackReceiver.OnBluetoothStateChanged += OnBluetoothStateChanged;
        MiscWrapper.RegisterBluetoothStateChangedCallback(bluetoothCallbackReceiverName, "BluetoothStateChanged");
    }
    
    public override void Dispose()
    {
        UnityEngine.Debug.Log("bluetoothmodule dispose");
        base.Dispose();
        LEGODeviceManager.Instance.OnDeviceStateUpdated -= Instance_OnDeviceStateUpdated;
        LEGODeviceManager.Instance.OnScanStateUpdated -= Instance_OnScanStateUpdated;
        if (bluetoothCallbackReceiver != null)
        {
            bluetoothCallbackReceiver.OnBluetoothStateChanged -= OnBluetoothStateChanged;
            UnityEngine.Object.Destroy(bluetoothCallbackReceiver.gameObject);
        }
        MiscWrapper.UnregisterBluetoothStateCallback();
    }

    /// <summary>
    /// Any adapter state change drops scanning and connection state; a running scan gets a stop
    /// queued for 0.5 s, and STATE_ON queues a new scan for 1 s.
    /// </summary>
    private void OnBluetoothStateChanged(string state)
    {
        UnityEngine.Debug.Log($"BluetoothModule.OnBluetoothStateChanged: state is {state}");
        if (isScanning && delayedStopScanCoroutine == null)
        {
            delayedStopScanCoroutine = GameEngine.CoroutineRunner.Invoke(DelayedStopScanning());
        }

        // Cleared at once, without raising OnConnectionState, so the queued scan passes
        // StartScanning's guards; the stop at 0.5 s runs before the scan at 1 s.
        isScanning = false;
        connectionState = ConnectionState.NotConnected;

        if (state.Equals("STATE_ON") && delayedScanCoroutine == null)
        {
            delayedScanCoroutine = GameEngine.CoroutineRunner.Invoke(DelayedScan());
        }
    }

    private IEnumerator DelayedScan()
    {
        yield return new WaitForSeconds(1);
        StartScanning();
        // The handle is cleared only after StartScanning returns, so scan requests made during the
        // wait are dropped rather than queued again.
        delayedScanCoroutine = null;
    }

    private IEnumerator DelayedStopScanning()
    {
        yield return new WaitForSeconds(0.5f);
        StopScanning();
        delayedStopScanCoroutine = null;
    }

    /// <summary>
    /// Same condition that makes StartScanning show the error centre button and return: location
    /// permission missing or adapter off.
    /// </summary>
    public bool DoesBluetoothHasError()
    {
        return (LEGODeviceManager.Instance.BluetoothState == BluetoothState.MissingLocationPermission || !IsBluetoothEnabled);
    }
    
    public void StartScanning()
    {
        // A running scan or a connected device makes this a no-op.
        if (isScanning || IsBluetoothConnected)
            return;

        if (LEGODeviceManager.Instance.BluetoothState == BluetoothState.MissingLocationPermission || !IsBluetoothEnabled)
        {      
            EnableErrorCentreButton();          
            return;
        }

        // Power saver only shows the error centre button; scanning still starts.
        if (MiscWrapper.IsPowerSaverOn())
        {
            EnableErrorCentreButton();
        }

        // Set before Scan so repeat calls are rejected until StopScanning or
        // OnBluetoothStateChanged clears it.
        isScanning = true;
        LEGODeviceManager.Instance.Scan();
        Log(
            $"Start scanning : State {LEGODeviceManager.Instance.ScanState} - Bluetooth state: {LEGODeviceManager.Instance.BluetoothState} - Bluetooth is enabled: {IsBluetoothEnabled}"
        );
    }

    private void EnableErrorCentreButton()
    {
        NotificationScreen view = GameEngine.Module<IUIModule>().GetView<NotificationScreen>();
        if (view != null)
        {
            view.ShowErrorCentreButton(true);
        }
    }

    private void StopScanning()
    {
        // Cleared first so StartScanning can run again once the manager has been told to stop.
        isScanning = false;
        Log($"Stop scanning");
        LEGODeviceManager.Instance.StopScanning();
    }

    /// <summary>
    /// Raises OnDeviceStateChanged, then reacts to the reported state: NotScanning queues
    /// StopScanning to bring isScanning back in line, and Scanning queues DelayedScan, whose
    /// StartScanning call returns at once while isScanning is still true.
    /// </summary>
    private void Instance_OnScanStateUpdated(DeviceManagerState state)
    {
        Log($"Scan state updated {state}");

        if (OnDeviceStateChanged != null)
        {
            OnDeviceStateChanged();
        }

        if (state == DeviceManagerState.NotScanning && delayedStopScanCoroutine == null)
        {
            delayedStopScanCoroutine = GameEngine.CoroutineRunner.Invoke(DelayedStopScanning());
        }

        if (state == DeviceManagerState.Scanning && delayedScanCoroutine == null)
        {
            delayedScanCoroutine = GameEngine.CoroutineRunner.Invoke(DelayedScan());
        }

        lastState = state;
    }

    /// <summary>
    /// Ignores null devices and other system types, updates detectedDevices, drives connectionState
    /// from the new state, and after leaving an interrogation state records analytics and queues a
    /// rescan.
    /// </summary>
    private void Instance_OnDeviceStateUpdated(ILEGODevice device, DeviceState prevState, DeviceState newState)
    {
        if (device == null || device.SystemType != DeviceSystemType.LEGODuplo)
            return;

        // Example: id set at Time.time 10.0; an update for that device at 10.1 keeps it, and one
        // at 10.3 clears it.
        if (device.DeviceID == attemptingConnectionID && Time.time - attemptingConnectionTime > 0.25f)
        {
            attemptingConnectionID = string.Empty;
        }
        
        // Get device info
        if (!detectedDevices.ContainsKey(device.DeviceID))
        {
            // A device first seen already not advertising is not added and raises no
            // OnNewDeviceDetected.
            if (newState != DeviceState.DisconnectedNotAdvertising)
            {
                detectedDevices.Add(device.DeviceID, new DeviceInfo(device, Time.time));

                if (OnNewDeviceDetected != null)
                {
                    OnNewDeviceDetected();
                }
            }
        }
        else
        {
            if (newState == DeviceState.DisconnectedNotAdvertising)
            {
                detectedDevices.Remove(device.DeviceID);
            }
            else
            {
                // Known devices are overwritten so detectTime reflects the latest update.
                detectedDevices[device.DeviceID] = new DeviceInfo(device, Time.time);
            }
        }

        if (OnDeviceStateChanged != null)
        {
            OnDeviceStateChanged();
        }

        Log(
            $"Instance_OnDeviceStateUpdated {device}[{device.DeviceID}] {device.SystemDeviceNumber} {prevState} => {newState}");
        switch (newState)
        {
            case DeviceState.DisconnectedAdvertising:
                // Removing before adding keeps exactly one subscription however often the device
                // returns to advertising; removing an absent handler does nothing.
                device.OnAlertStateUpdated -= Device_OnAlertStateUpdated;
                device.OnAlertStateUpdated += Device_OnAlertStateUpdated;
                isBluetoothLowSignal = false;

                // Only re-announces NotConnected; a Connecting or Connected state is left
                // untouched here.
                if (connectionState == ConnectionState.NotConnected)
                {
                    SetConnectionState(ConnectionState.NotConnected);
                }

                break;

            case DeviceState.DisconnectedNotAdvertising:
                if (OnDeviceDisconnected != null)
                {
                    OnDeviceDisconnected(device);
                }

                // Only the last device to finish interrogation triggers a rescan when it stops
                // advertising.
                if (device.DeviceID == lastConnectedDeviceId && delayedScanCoroutine == null)
                {
                    delayedScanCoroutine = GameEngine.CoroutineRunner.Invoke(DelayedScan());
                }
                break;

            case DeviceState.Interrogating:
                Dictionary<string, string> interrogationAttemptData = new Dictionary<string, string>
                {
                    {"Device", device.DeviceID}
                };

                AnalyticsManager.Instance.TrackCustom("Connection Attempted", interrogationAttemptData);

                // OnDeviceConnected is raised when interrogation begins, before
                // InterrogationFinished arrives.
                SetConnectionState(ConnectionState.Connecting);
                if (OnDeviceConnected != null)
                {
                    OnDeviceConnected(device);
                }

                // Scanning stops 0.5 s after a device starts interrogating.
                if (delayedStopScanCoroutine == null)
                {
                    delayedStopScanCoroutine = GameEngine.CoroutineRunner.Invoke(DelayedStopScanning());
                }

                break;

            case DeviceState.InterrogationFinished:
                Dictionary<string, string> interrogationSuccessData = new Dictionary<string, string>
                {
                    {"Device", device.DeviceID}
                };

                AnalyticsManager.Instance.TrackCustom("Connection Successful", interrogationSuccessData);

                SetConnectionState(ConnectionState.Connected);

                Log($"InterrogationFinished - Train has services");

                Log(
                    $"Device type {device.GetType()} {device.SystemDeviceNumber} {device.SystemType}");

                // Remembered so a later DisconnectedNotAdvertising from this device queues a
                // rescan.
                lastConnectedDeviceId = device.DeviceID;
                GameEngine.Module<ITrainControllerModule>().SetUpTrainDevice(device);

                break;
        }

        // && binds tighter than ||, so this holds for any change away from InterrogationFinished,
        // or from Interrogating to anything but InterrogationFinished; for example, Interrogating
        // to DisconnectedAdvertising records Connection Failed, and InterrogationFinished to
        // DisconnectedAdvertising records Connection Disconnected.
        if (prevState == DeviceState.InterrogationFinished || prevState == DeviceState.Interrogating && newState != DeviceState.InterrogationFinished)
        {
            Dictionary<string, string> disconnectData = new Dictionary<string, string>
            {
                {"Device", device.DeviceID}
            };

            switch (prevState)
            {
                case DeviceState.Interrogating:
                    AnalyticsManager.Instance.TrackCustom("Connection Failed", disconnectData);
                    break;
                case DeviceState.InterrogationFinished:
                    AnalyticsManager.Instance.TrackCustom("Connection Disconnected", disconnectData);
                    break;

            }

            // Resets to NotConnected, so the queued StartScanning is no longer blocked by the
            // connected check.
            SetConnectionState(ConnectionState.NotConnected);
            if (delayedScanCoroutine == null)
            {
                delayedScanCoroutine = GameEngine.CoroutineRunner.Invoke(DelayedScan());
            }
        }
    }

    /// <summary>
    /// The parameter shadows the field, hence this.; every call raises OnConnectionState, even when
    /// the value is unchanged.
    /// </summary>
    private void SetConnectionState(ConnectionState connectionState)
    {
        this.connectionState = connectionState;
        if (OnConnectionState != null)
        {
            OnConnectionState(this.connectionState);
        }
    }

    private void Device_OnAlertStateUpdated(ILEGODevice device, HubAlertType alert, bool isActive)
    {
        Log(
            $"OnAlertStateUpdated: {device}[{device.DeviceID}] {alert} {(isActive ? "is enabled" : "is disabled")}");
        // Only the low-signal alert changes the flag; other alert types are just logged.
        if (alert == HubAlertType.LowSignalStrength)
        {
            isBluetoothLowSignal = isActive;
        }
    }

    void Log(string message)
    {
        UnityEngine.Debug.Log($"Bluetooth: {message}");
    }



}
