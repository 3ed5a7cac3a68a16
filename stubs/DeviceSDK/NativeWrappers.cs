// Stand-in for the device SDK's native Android wrappers (dk.lego.devicesdk.unity.*): they hand the
// game's commands and logger settings to the simulated hubs.
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace DeviceSdkNative
{
    [JavaClass("dk.lego.devicesdk.unity.LegoDeviceManagerWrapperImpl")]
    public class LegoDeviceManagerWrapperImpl
    {
        private static readonly LegoDeviceManagerWrapperImpl instance = new LegoDeviceManagerWrapperImpl();

        public static LegoDeviceManagerWrapperImpl getInstance()
        {
            return instance;
        }

        /// <summary>
        /// The SDK starts here: from now on the hubs report to the SDK object.
        /// </summary>
        public void setApplication(object application)
        {
            SimulatedHubs.World.StartSdk();
        }
    }

    [JavaClass("dk.lego.devicesdk.unity.LegoNativeWrapperImpl")]
    public class LegoNativeWrapperImpl
    {
        private static readonly LegoNativeWrapperImpl instance = new LegoNativeWrapperImpl();

        public static LegoNativeWrapperImpl getInstance()
        {
            return instance;
        }

        /// <summary>
        /// A device manager command {"CommandHandler", "CommandName", "DeviceID"}; the reply is empty.
        /// </summary>
        public string sendMessage(string json)
        {
            SimulatedHubs.World.ManagerCommand(JObject.Parse(json));
            return string.Empty;
        }
    }

    [JavaClass("dk.lego.devicesdk.unity.LegoServiceWrapperImpl")]
    public class LegoServiceWrapperImpl
    {
        private static readonly LegoServiceWrapperImpl instance = new LegoServiceWrapperImpl();

        public static LegoServiceWrapperImpl getInstance()
        {
            return instance;
        }

        /// <summary>
        /// A service command {"CommandHandler", "CommandName", "CommandID", ..., fields} for one port.
        /// </summary>
        public void sendServiceMessage(string deviceID, int portID, string json)
        {
            SimulatedHubs.World.ServiceCommand(deviceID, portID, JObject.Parse(json));
        }
    }

    [JavaClass("dk.lego.devicesdk.unity.LegoLoggerWrapperImpl")]
    public class LegoLoggerWrapperImpl
    {
        private static readonly LegoLoggerWrapperImpl instance = new LegoLoggerWrapperImpl();

        public static LegoLoggerWrapperImpl getInstance()
        {
            return instance;
        }

        public void setLogLevel(int level)
        {
            SimulatedHubs.World.logLevel = level;
        }

        public void setLogCallbacksEnabled(bool enabled)
        {
            SimulatedHubs.World.logCallbacks = enabled;
        }
    }
}
