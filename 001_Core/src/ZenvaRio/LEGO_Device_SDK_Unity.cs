/*
 * Carries JSON messages between the native layer and Unity in both directions.
 * LEGOServiceCallbacks is a MonoBehaviour whose public methods each take a JSON string, parse it,
 * ask the LEGODeviceManager on the same GameObject for the target service, and hand the parsed
 * node to the matching service method. UnityMessageDispatcher is a lazily created singleton that
 * turns commands into JSON with JsonUtility and passes them to the Android helper: service
 * commands go to sendServiceMessage with the device ID and port, and general commands go to
 * sendMessage, whose string reply is returned. Awake must have run before any callback, since
 * service lookup uses the manager it stores.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using LEGO.SiCP.Logger;
using static ZenvaRio.LEGOPlatformUtils;

namespace ZenvaRio {
    public class LEGOServiceCallbacks: MonoBehaviour {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private LEGODeviceManager _deviceManager;

        public LEGOServiceCallbacks() {}

        /// <summary>
        /// Looks the manager up on this GameObject only; if it is absent the error is logged, and
        /// any later callback fails when FindLegoService dereferences the null field.
        /// </summary>
        private void Awake() {
            _deviceManager = gameObject.GetComponent(typeof(LEGODeviceManager)) as LEGODeviceManager;
            if (_deviceManager == null) {
                logger.Error("Failed to obtain a reference to LEGODeviceManager from LEGOServiceCallbacks");   
            }
        }

        /// <summary>
        /// An unmatched service is dropped without a warning here and in the two input-format
        /// callbacks, while the value, buffer and completion callbacks log one.
        /// </summary>
        public void LEServiceUpdateServiceData(string jsonData) {
            if (logger.IsVerboseEnabled) {
                logger.Verbose("LEServiceUpdateServiceData: " + jsonData);
            }
            JSONNode node = JSONSerializer.ParseJSON(jsonData);
            // The lookup returns ILEGOService; the cast throws InvalidCastException if the found
            // object is not a LEGOService.
            LEGOService service = (LEGOService) FindLegoService(node);
            if (service != null) {
                service.UpdateServiceData(node);
            }
        }

        public void LEServiceDidUpdateInputFormat(string jsonData) {
            if (logger.IsVerboseEnabled) {
                logger.Verbose("LEServiceDidUpdateInputFormat: " + jsonData);
            }
            JSONNode node = JSONSerializer.ParseJSON(jsonData);
            LEGOService service = (LEGOService) FindLegoService(node);
            if (service != null) {
                service.DidUpdateInputFormat(node);
            }
        }

        public void LEServiceDidUpdateInputFormatCombined(string jsonData) {
            if (logger.IsVerboseEnabled) {
                logger.Verbose("LEServiceDidUpdateInputFormatCombined: " + jsonData);
            }
            JSONNode node = JSONSerializer.ParseJSON(jsonData);
            LEGOService service = (LEGOService) FindLegoService(node);
            if (service != null) {
                service.DidUpdateInputFormatCombined(node);
            }
        }

        public void LEServiceDidUpdateValueData(string jsonData) {
            if (logger.IsVerboseEnabled) {
                logger.Verbose("LEServiceDidUpdateValueData: " + jsonData);
            }
            JSONNode node = JSONSerializer.ParseJSON(jsonData);
            LEGOService service = (LEGOService) FindLegoService(node);
            if (service != null) {
                service.DidUpdateValueData(node);
            } else {
                logger.Warn("Did not find service to deliver value update to");   
            }
        }

        public void LEServiceDidReachBufferFullAndDiscardedCommandID(string jsonData) {
            if (logger.IsVerboseEnabled) {
                logger.Debug("LEServiceDidReachBufferFullAndDiscardedCommandID: " + jsonData);
            }
            JSONNode node = JSONSerializer.ParseJSON(jsonData);
            LEGOService service = (LEGOService) FindLegoService(node);
            if (service != null) {
                service.DidReachBufferFullAndDiscardedCommandID(node);
            } else {
                logger.Warn("Did not find service to deliver buffer-overflow notification to");   
            }
        }

        public void LEServiceDidBecomeReadyForNewCommandForService(string jsonData) {
            if (logger.IsVerboseEnabled) {
                logger.Verbose("LEServiceDidBecomeReadyForNewCommandForService: " + jsonData);
            }
            JSONNode node = JSONSerializer.ParseJSON(jsonData);
            LEGOService service = (LEGOService) FindLegoService(node);
            if (service != null) {
                service.DidBecomeReadyForNewCommandForService(node);
            } else {
                logger.Warn("Did not find service to deliver buffer-ready notification to");
            }
        }

        public void LEServiceDidCompleteCommandID(string jsonData) {
            if (logger.IsVerboseEnabled) {
                logger.Verbose("LEServiceDidCompleteCommandID: " + jsonData);
            }
            JSONNode node = JSONSerializer.ParseJSON(jsonData);
            LEGOService service = (LEGOService) FindLegoService(node);
            if (service != null) {
                service.DidCompleteCommandID(node);
            } else {
                logger.Warn("Did not find service to deliver command completion notification to");   
            }
        }

        /// <summary>
        /// Routing is left wholly to the device manager, which picks the service from the parsed
        /// node.
        /// </summary>
        private ILEGOService FindLegoService(JSONNode jsonNode) {
            return _deviceManager.FindLegoService(jsonNode);
        }
    }

    /// <summary>
    /// Public fields, so JsonUtility writes CommandID, ExecuteImmediately and RequestFeedback next
    /// to the base handler and name; both flags default to true unless a subclass or caller clears
    /// them.
    /// </summary>
    [Serializable]
    public abstract class LEGOServiceCommand : Command {
        public int CommandID;
        public bool ExecuteImmediately = true;
        public bool RequestFeedback = true;

        protected LEGOServiceCommand(string commandHandler, string commandName) : base(commandHandler, commandName) {}
    }

    public class UnityMessageDispatcher {
        /// <summary>
        /// Created on the first read of Instance and kept for the process lifetime; the private
        /// constructor blocks other creation.
        /// </summary>
        static UnityMessageDispatcher instance;
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private UnityMessageDispatcher() {}

        /// <summary>
        /// The lambda must return a value for PerformServiceAction, so it returns null; nothing
        /// reads the result.
        /// </summary>
        private static void LEGO_Device_SDK_Unity_sendServiceMessage(string legoDeviceID, int portID, string jsonMessage) {
            Android.PerformServiceAction(serviceWrapper => {
                serviceWrapper.Call("sendServiceMessage", legoDeviceID, portID, jsonMessage);
                return null;
            });
        }

        private static string LEGO_Device_SDK_Unity_to_Native(string message) {
            // The helper returns object, so the native string reply is cast back to string.
            return (string) Android.PerformNativeAction(nativeWrapper => {
                return nativeWrapper.Call<string>("sendMessage", message);
            });
        }

        public static UnityMessageDispatcher Instance
        {
            get
            {
                if (instance == null) {
                    instance = new UnityMessageDispatcher();
                }
                return instance;
            }
        }

        /// <summary>
        /// On a serialization failure the error is logged with a stack trace and nothing is sent;
        /// the caller gets no return value or exception to tell it.
        /// </summary>
        public void SendServiceCommand(ILEGOService service, LEGOServiceCommand command) {
            string jsonCommand = null;
            try {
                jsonCommand = JsonUtility.ToJson(command);
            } catch (Exception e) {
                logger.Error("Failed to serialize command " + command.GetType() + " to JSON: " + e.Message + "\n" + new StackTrace());
            }

            if (jsonCommand != null) {
                if (logger.IsVerboseEnabled) {
                    logger.Verbose("Sending command: " + jsonCommand);
                }
                // The device ID and the port from the service's connect info tell the native side
                // which attached service receives the message.
                LEGO_Device_SDK_Unity_sendServiceMessage(service.Device.DeviceID, service.ConnectInfo.PortID, jsonCommand);
            }
        }

        /// <summary>
        /// Returns null when serialization fails, and otherwise whatever string the native
        /// sendMessage call replies with.
        /// </summary>
        public string SendCommand(Command command) {
            string jsonCommand = null;
            try {
                jsonCommand = JsonUtility.ToJson(command);
            } catch (Exception e) {
                logger.Error("Failed to serialize command " + command.GetType() + " to JSON: " + e.Message + "\n" + e.StackTrace);
            }

            if (jsonCommand != null) {
                if (logger.IsVerboseEnabled) {
                    logger.Verbose("Sending command: " + jsonCommand);
                }

				string response = LEGO_Device_SDK_Unity_to_Native (jsonCommand);
				return response;
            }
            return null;
        }
    }
}
