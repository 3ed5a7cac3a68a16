/*
 * Takes JSON text sent from native code, parses it and routes it by its "CommandHandler" value
 * either to one device found through the LEGODeviceManager on the same GameObject, or to that
 * manager itself. Awake has to run first so the manager reference is set before any message
 * arrives.
 */
using LEGO.SiCP.Logger;
using System;
using System.Reflection;
using UnityEngine;

namespace ZenvaRio
{
    public class LEGODeviceCallbacks : MonoBehaviour
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private LEGODeviceManager _deviceManager;

        public LEGODeviceCallbacks()
        {
        }

        private void Awake()
        {
            // The manager must sit on this same GameObject; if it is missing, only an error is
            // logged here, and later messages fail inside the try block and are logged by its
            // catch.
            _deviceManager = gameObject.GetComponent(typeof(LEGODeviceManager)) as LEGODeviceManager;
            if (_deviceManager == null)
            {
                logger.Error("Failed to obtain a reference to LEGODeviceManager from LEGODeviceCallbacks");
            }
        }

        /// <summary>
        /// Expects an object with string values under CommandHandler and CommandName; the Message
        /// node is handed on unchanged to whichever handler is chosen.
        /// </summary>
        public void LEGODeviceMessage_Native_to_Unity(string jsonString)
        {
            try
            {
                logger.Verbose("LEGODevice Message: " + jsonString);
                JSONNode message = JSONSerializer.ParseJSON(jsonString);
                var dict = message.GetDictionary();
                string messageHandler = dict["CommandHandler"].GetString();
                string messageName = dict["CommandName"].GetString();
                JSONNode messageBody = dict["Message"];

                if (messageHandler.Equals("LEGODevice"))
                {
                    // The manager picks the target device from the message body itself.
                    LEGODevice device = _deviceManager.FindLegoDevice(messageBody);
                    if (device == null)
                    {
                        logger.Error("Failed to locate device with ID, json: " + jsonString);
                        // A message for an unknown device is logged and dropped.
                        return;
                    }

                    device.HandleMessageFromNative(messageName, messageBody);
                }
                else if (messageHandler.Equals("LEGODeviceManager"))
                {
                    _deviceManager.HandleMessageFromNative(messageName, messageBody);
                }
                else
                {
                    logger.Error("Unknown command handler: " + messageHandler);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Failed to process command from SDK: \n" +
                    " Message:  " + jsonString + "\n" +
                    " Exception: " + ex.Message + "\n" + ex.StackTrace);
            }
        }
    }
}
