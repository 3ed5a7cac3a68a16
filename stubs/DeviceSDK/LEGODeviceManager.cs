// Stand-in for the device SDK's device manager: the SDK object, scanning and connecting through the
// native side, and the hubs and states that the native side reports.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenvaRio
{
    /// <summary>
    /// Lives on the "LEGODeviceManager" object with the repo's LEGODeviceCallbacks and
    /// LEGOServiceCallbacks, which the native side sends its messages to. Requests go to the native
    /// side as commands; what happens comes back as messages, handled here or by the hub.
    /// </summary>
    public class LEGODeviceManager : MonoBehaviour
    {
        public const string GameObjectName = "LEGODeviceManager";

        private static LEGODeviceManager instance;

        private readonly List<LEGODevice> devices = new List<LEGODevice>();

        public event Action<ILEGODevice, DeviceState, DeviceState> OnDeviceStateUpdated = (device, oldState, newState) => { };
        public event Action<DeviceManagerState> OnScanStateUpdated = state => { };

        public static LEGODeviceManager Instance => instance;

        public BluetoothState BluetoothState { get; private set; }

        public DeviceManagerState ScanState { get; private set; } = DeviceManagerState.NotScanning;

        /// <summary>
        /// Creates the SDK object once (again after it was destroyed) and starts the native side.
        /// </summary>
        public static void Initialize()
        {
            if (instance != null)
            {
                return;
            }

            GameObject sdkObject = new GameObject(GameObjectName);
            DontDestroyOnLoad(sdkObject);
            instance = sdkObject.AddComponent<LEGODeviceManager>();
            sdkObject.AddComponent<LEGODeviceCallbacks>();
            sdkObject.AddComponent<LEGOServiceCallbacks>();
            LEGOPlatformUtils.Initialize();
        }

        public void Scan()
        {
            SendCommand("Scan", null);
        }

        public void StopScanning()
        {
            SendCommand("StopScanning", null);
        }

        public void ConnectToDevice(ILEGODevice device)
        {
            SendCommand("ConnectToDevice", device);
        }

        public void DisconnectDevice(ILEGODevice device)
        {
            SendCommand("DisconnectDevice", device);
        }

        public LEGODevice FindLegoDevice(JSONNode jsonNode)
        {
            JSONNode id;
            if (!jsonNode.GetDictionary().TryGetValue("DeviceID", out id))
            {
                return null;
            }
            return devices.Find(device => device.DeviceID == id.GetString());
        }

        public ILEGOService FindLegoService(JSONNode jsonNode)
        {
            LEGODevice device = FindLegoDevice(jsonNode);
            return device == null ? null : device.FindService(jsonNode.GetDictionary()["PortID"].GetInt());
        }

        public void HandleMessageFromNative(string messageName, JSONNode message)
        {
            var dict = message.GetDictionary();
            switch (messageName)
            {
                case "DidUpdateDeviceState":
                    LEGODevice device = FindLegoDevice(message);
                    if (device == null)
                    {
                        device = new LEGODevice(message);
                        devices.Add(device);
                    }
                    DeviceState oldState = device.State;
                    device.UpdateState(message);
                    OnDeviceStateUpdated(device, oldState, device.State);
                    break;
                case "DidUpdateScanState":
                    ScanState = (DeviceManagerState)dict["State"].GetInt();
                    OnScanStateUpdated(ScanState);
                    break;
                case "DidUpdateBluetoothState":
                    BluetoothState = (BluetoothState)dict["State"].GetInt();
                    break;
                default:
                    Debug.LogWarning("LEGODeviceManager: unknown message " + messageName);
                    break;
            }
        }

        private static void SendCommand(string commandName, ILEGODevice device)
        {
            UnityMessageDispatcher.Instance.SendCommand(new DeviceManagerCommand(commandName, device == null ? null : device.DeviceID));
        }

        [Serializable]
        private class DeviceManagerCommand : Command
        {
            public string DeviceID;

            public DeviceManagerCommand(string commandName, string deviceID) : base("LEGODeviceManager", commandName)
            {
                DeviceID = deviceID;
            }
        }
    }
}
