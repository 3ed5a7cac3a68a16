/*
 * Shows a train-connection status icon and opens the device selection prompt. Awake picks the
 * first icon from the Bluetooth and train modules and subscribes to two Bluetooth events.
 * Connection-state events then swap the sprite, and a newly detected device opens the prompt on
 * its own through the same path as a tap. OnDestroy removes both handlers.
 */
using I2.Loc;
using ZenvaRio;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Core.Interface;
using Modules.UI;

public class DeviceSelectionButton : MonoBehaviour
{
    [SerializeField] Image buttonImage = default;
    /// <summary>
    /// Indexed by the integer value of DeviceSelectionPrompt.State, from DisconnectedNoTrain = 0 to
    /// Error = 4, so five sprites cover every state.
    /// </summary>
    [SerializeField] Sprite[] stateSprites = default;

    IUIModule uiModule;
    IBluetoothConnectionModule bluetoothModule;
    ITrainControllerModule trainControllerModule;

    void Awake()
    {
        uiModule = GameEngine.Module<IUIModule>();
        trainControllerModule = GameEngine.Module<ITrainControllerModule>();

        bluetoothModule = GameEngine.Module<IBluetoothConnectionModule>();
        bluetoothModule.OnConnectionState += OnConnectionStateChanged;
        bluetoothModule.OnNewDeviceDetected += OnNewDeviceDetected;

        // The checks run in priority order: a Bluetooth error wins over a connection, and a fake
        // train never counts as connected. Example: there is no error, no hub is connected and two
        // devices are detected, so the state is Disconnected (sprite 1); with zero detected it is
        // DisconnectedNoTrain (sprite 0).
        if (bluetoothModule.DoesBluetoothHasError())
        {
            UpdateState(DeviceSelectionPrompt.State.Error);
        }
        else if (trainControllerModule.HasDeviceConnected && !trainControllerModule.IsFakeTrain)
        {
            UpdateState(DeviceSelectionPrompt.State.Connected);
        }
        else
        {
            UpdateState(bluetoothModule.DetectedDevices.Count > 0 ? DeviceSelectionPrompt.State.Disconnected : DeviceSelectionPrompt.State.DisconnectedNoTrain);
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus changes nothing; only regaining it rechecks and rescans.
        if(!hasFocus)
        {
            return;
        }

        //If we regain the focus of the app we check for the bluetooth error.
        if(bluetoothModule.DoesBluetoothHasError())
        {
            // An error here shows the Error sprite, as in Awake.
            UpdateState(DeviceSelectionPrompt.State.Error);
        }

        // Scanning restarts on every regained focus, whether or not an error was found.
        bluetoothModule.StartScanning();
    }

    void OnDestroy()
    {
        if(bluetoothModule != null)
        {
            // Detaching stops the module's events from calling back into this destroyed component.
            bluetoothModule.OnConnectionState -= OnConnectionStateChanged;
            bluetoothModule.OnNewDeviceDetected -= OnNewDeviceDetected;
        }
    }

    void UpdateState(DeviceSelectionPrompt.State state)
    {
        // An index past the end of the array is ignored and the current sprite stays. For example,
        // with four sprites, Error (4) changes nothing.
        if((int)state < stateSprites.Length)
        {
            buttonImage.sprite = stateSprites[(int)state];
        }
    }

    void OnNewDeviceDetected()
    {
        // The prompt does not open on its own while a train is connected or while a HomeScreen or
        // TeacherScreen view exists.
        if(trainControllerModule.TrainIsConnected || uiModule.GetView<HomeScreen>() != null || uiModule.GetView<TeacherScreen>() != null)
        {
            return;
        }

        // Reuses the tap handler, so an automatic opening is also tracked as a button press.
        OnConnectButtonClicked();
    }

    void OnConnectionStateChanged(BluetoothConnectionModule.ConnectionState connectionState)
    {
        switch(connectionState)
        {
            case BluetoothConnectionModule.ConnectionState.Connected:
                UpdateState(DeviceSelectionPrompt.State.Connected);
            break;

            case BluetoothConnectionModule.ConnectionState.Connecting:
                UpdateState(DeviceSelectionPrompt.State.Connecting);
            break;

            // NotConnected shows Disconnected; any other state leaves the icon as it is.
            case BluetoothConnectionModule.ConnectionState.NotConnected:
                UpdateState(DeviceSelectionPrompt.State.Disconnected);
            break;
        }
    }

    public void OnConnectButtonClicked()
    {
        var eventData = new Dictionary<string, string>
        {
        { "Action", "ButtonPressed" }
        };
        AnalyticsManager.Instance.TrackCustom("Device Selection", eventData);

        // No view info is passed; the prompt reads all its data from the modules itself.
        uiModule.ShowView(typeof(DeviceSelectionPrompt), EViewLayer.Prompt);
    }
}
