// Stand-in for the device SDK's hub objects: a hub as the native side describes it, with its
// services, battery level and alerts.
using System;
using System.Collections.Generic;
using System.Reflection;
using LEGO.SiCP.Logger;

namespace ZenvaRio
{
    public enum DeviceSystemType
    {
        Unknown,
        LEGODuplo
    }

    public class LEGORevision
    {
        private readonly string revision;

        public LEGORevision(string revision)
        {
            this.revision = revision;
        }

        public override string ToString()
        {
            return revision;
        }
    }

    /// <summary>
    /// {"FirmwareRevision", "HardwareRevision", "SoftwareRevision", "RadioFirmwareVersion"}
    /// </summary>
    public class LEGODeviceInfo
    {
        public LEGODeviceInfo(JSONNode jsonData)
        {
            var dict = jsonData.GetDictionary();
            FirmwareRevision = new LEGORevision(dict["FirmwareRevision"].GetString());
            HardwareRevision = new LEGORevision(dict["HardwareRevision"].GetString());
            SoftwareRevision = new LEGORevision(dict["SoftwareRevision"].GetString());
            RadioFirmwareVersion = dict["RadioFirmwareVersion"].GetString();
        }

        public LEGORevision FirmwareRevision { get; private set; }

        public LEGORevision HardwareRevision { get; private set; }

        public LEGORevision SoftwareRevision { get; private set; }

        public string RadioFirmwareVersion { get; private set; }
    }

    public interface ILEGODevice
    {
        string DeviceID { get; }

        DeviceState State { get; }

        DeviceSystemType SystemType { get; }

        int SystemDeviceNumber { get; }

        LEGODeviceInfo DeviceInfo { get; }

        IEnumerable<ILEGOService> Services { get; }

        int BatteryLevel { get; }

        event Action<ILEGODevice, int> OnBatteryLevelPercentageUpdated;

        event Action<ILEGODevice, HubAlertType, bool> OnAlertStateUpdated;
    }

    /// <summary>
    /// A hub. Its state comes from the device manager's state messages
    /// {"DeviceID", "State", "SystemType", "SystemDeviceNumber", "DeviceInfo": {...}}; its services,
    /// battery and alerts from its own messages. A hub that disconnects loses its services.
    /// </summary>
    public class LEGODevice : ILEGODevice
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly List<ILEGOService> services = new List<ILEGOService>();

        public LEGODevice(JSONNode jsonData)
        {
            DeviceID = jsonData.GetDictionary()["DeviceID"].GetString();
        }

        public event Action<ILEGODevice, int> OnBatteryLevelPercentageUpdated = (device, level) => { };
        public event Action<ILEGODevice, HubAlertType, bool> OnAlertStateUpdated = (device, alert, isActive) => { };

        public string DeviceID { get; private set; }

        public DeviceState State { get; private set; }

        public DeviceSystemType SystemType { get; private set; }

        public int SystemDeviceNumber { get; private set; }

        public LEGODeviceInfo DeviceInfo { get; private set; }

        public IEnumerable<ILEGOService> Services => services;

        public int BatteryLevel { get; private set; }

        public ILEGOService FindService(int portID)
        {
            return services.Find(service => service.ConnectInfo.PortID == portID);
        }

        internal void UpdateState(JSONNode jsonData)
        {
            var dict = jsonData.GetDictionary();
            State = (DeviceState)dict["State"].GetInt();
            SystemType = (DeviceSystemType)dict["SystemType"].GetInt();
            SystemDeviceNumber = dict["SystemDeviceNumber"].GetInt();
            DeviceInfo = new LEGODeviceInfo(dict["DeviceInfo"]);

            if (State == DeviceState.DisconnectedAdvertising || State == DeviceState.DisconnectedNotAdvertising)
            {
                services.Clear();
            }
        }

        public void HandleMessageFromNative(string messageName, JSONNode message)
        {
            var dict = message.GetDictionary();
            switch (messageName)
            {
                case "DidAddService":
                    ILEGOService service = CreateService(message);
                    services.RemoveAll(old => old.ConnectInfo.PortID == service.ConnectInfo.PortID);
                    services.Add(service);
                    break;
                case "DidUpdateBatteryLevel":
                    BatteryLevel = dict["BatteryLevel"].GetInt();
                    OnBatteryLevelPercentageUpdated(this, BatteryLevel);
                    break;
                case "DidUpdateAlert":
                    OnAlertStateUpdated(this, (HubAlertType)dict["AlertType"].GetInt(), dict["IsActive"].GetBool());
                    break;
                default:
                    logger.Warn("Unknown device message: " + messageName);
                    break;
            }
        }

        private ILEGOService CreateService(JSONNode serviceData)
        {
            switch (new LEGOConnectInfo(serviceData.GetDictionary()["ConnectInfo"]).Type)
            {
                case IOType.Motor:
                    return new LEGOMotor(serviceData, this);
                case IOType.MoveSensor:
                    return new LEGOMoveSensor(serviceData, this);
                case IOType.ColorSensor:
                    return new LEGOColorSensor(serviceData, this);
                case IOType.RGBLight:
                    return new LEGORGBLight(serviceData, this);
                case IOType.SoundPlayer:
                    return new LEGOSoundPlayer(serviceData, this);
                case IOType.Voltage:
                    return new LEGOVoltageSensor(serviceData, this);
                case IOType.Current:
                    return new LEGOCurrentSensor(serviceData, this);
                default:
                    throw new ArgumentException("Unknown service type: " + JSONSerializer.JSONNodeToString(serviceData));
            }
        }
    }
}
