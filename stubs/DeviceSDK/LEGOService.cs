// Stand-in for the device SDK's service layer: the service base, its values and input formats, and
// the service enums and delegate interfaces that the game and ZenvaRio use.
using System;
using System.Collections.Generic;
using System.Reflection;
using LEGO.SiCP.Logger;

namespace ZenvaRio
{
    /// <summary>
    /// The kind of device attached to a hub port, as the native side reports it in ConnectInfo.Type.
    /// </summary>
    public enum IOType
    {
        Unknown,
        Motor,
        MoveSensor,
        ColorSensor,
        RGBLight,
        SoundPlayer,
        Voltage,
        Current
    }

    public enum MotorWithTachoMode
    {
        Power,
        Speed,
        Position,
        Unknown
    }

    public enum MotorWithTachoEndState
    {
        Braking
    }

    public enum MotorWithTachoProfileConfiguration
    {
        None
    }

    public enum LEGOCurrentSensorMode
    {
        Current
    }

    public interface ILEGOServiceDelegate
    {
    }

    public interface ILEGOMoveSensorDelegate : ILEGOServiceDelegate
    {
        void DidUpdateSpeed(LEGOMoveSensor moveSensor, LEGOValue oldSpeed, LEGOValue newSpeed);

        void DidUpdateCount(LEGOMoveSensor moveSensor, LEGOValue oldCount, LEGOValue newCount);
    }

    public interface ILEGOMotorWithTachoDelegate : ILEGOServiceDelegate
    {
        void DidUpdatePower(LEGOMotorWithTacho motor, LEGOValue oldPower, LEGOValue newPower);

        void DidUpdateSpeed(LEGOMotorWithTacho motor, LEGOValue oldSpeed, LEGOValue newSpeed);

        void DidUpdatePosition(LEGOMotorWithTacho motor, LEGOValue oldPosition, LEGOValue newPosition);
    }

    public interface ILEGOVoltageSensorDelegate : ILEGOServiceDelegate
    {
        void DidUpdateMilliVolts(LEGOVoltageSensor voltageSensor, LEGOValue oldMilliVolts, LEGOValue newMilliVolts);
    }

    public interface ILEGOService
    {
        ILEGODevice Device { get; }

        LEGOConnectInfo ConnectInfo { get; }
    }

    /// <summary>
    /// One reading of a service in one mode: {"Mode": 1, "SIValues": [..], "RawValues": [..]}.
    /// </summary>
    public class LEGOValue
    {
        public LEGOValue(JSONNode jsonData)
        {
            var dict = jsonData.GetDictionary();
            Mode = dict["Mode"].GetInt();
            SIValues = ReadFloats(dict["SIValues"]);
            RawValues = ReadFloats(dict["RawValues"]);
        }

        public int Mode { get; private set; }

        public float[] SIValues { get; private set; }

        public float[] RawValues { get; private set; }

        private static float[] ReadFloats(JSONNode node)
        {
            JSONNode[] items = node.GetArray();
            float[] values = new float[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                values[i] = items[i].GetFloat();
            }
            return values;
        }
    }

    /// <summary>
    /// The mode a service reports its values in: {"Mode": 1}.
    /// </summary>
    public class LEGOInputFormat
    {
        public LEGOInputFormat(JSONNode jsonData)
        {
            Mode = jsonData.GetDictionary()["Mode"].GetInt();
        }

        public int Mode { get; private set; }
    }

    /// <summary>
    /// One service (port) of a connected hub. It is built from the native service data
    /// {"DeviceID", "ConnectInfo": {...}, "IsInternalService"}, keeps the latest value of each mode,
    /// and passes value updates to the subclass, which tells its delegates. Commands go to the
    /// native side through UnityMessageDispatcher.
    /// </summary>
    public abstract class LEGOService : ILEGOService
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected readonly List<ILEGOServiceDelegate> _delegates = new List<ILEGOServiceDelegate>();

        private readonly Dictionary<int, LEGOValue> values = new Dictionary<int, LEGOValue>();
        private int lastCommandID;

        protected LEGOService(JSONNode jsonData, ILEGODevice legoDevice)
        {
            Device = legoDevice;
            UpdateServiceData(jsonData);
        }

        public ILEGODevice Device { get; private set; }

        public LEGOConnectInfo ConnectInfo { get; private set; }

        public bool IsInternalService { get; private set; }

        /// <summary>
        /// Null until the hub has confirmed a mode.
        /// </summary>
        public LEGOInputFormat InputFormat { get; private set; }

        /// <summary>
        /// The latest value received in the mode, or null if none came yet.
        /// </summary>
        protected LEGOValue ValueForMode(int mode)
        {
            LEGOValue value;
            values.TryGetValue(mode, out value);
            return value;
        }

        protected virtual void NotifySpecificObservers(LEGOValue oldValue, LEGOValue newValue)
        {
        }

        /// <summary>
        /// Asks the hub to report in the mode. InputFormat changes when the hub confirms it.
        /// </summary>
        public void UpdateCurrentInputFormatWithNewMode(int mode)
        {
            SendCommand(new UpdateInputFormatCommand { Mode = mode });
        }

        public void RegisterDelegate(ILEGOServiceDelegate serviceDelegate)
        {
            if (!_delegates.Contains(serviceDelegate))
            {
                _delegates.Add(serviceDelegate);
            }
        }

        public void UnregisterDelegate(ILEGOServiceDelegate serviceDelegate)
        {
            _delegates.Remove(serviceDelegate);
        }

        public void SendCommand(LEGOServiceCommand command)
        {
            command.CommandID = ++lastCommandID;
            UnityMessageDispatcher.Instance.SendServiceCommand(this, command);
        }

        public void UpdateServiceData(JSONNode jsonData)
        {
            var dict = jsonData.GetDictionary();
            ConnectInfo = new LEGOConnectInfo(dict["ConnectInfo"]);
            IsInternalService = dict["IsInternalService"].GetBool();
        }

        /// <summary>
        /// {"DeviceID", "PortID", "InputFormat": {"Mode"}}
        /// </summary>
        public void DidUpdateInputFormat(JSONNode jsonData)
        {
            InputFormat = new LEGOInputFormat(jsonData.GetDictionary()["InputFormat"]);
        }

        public void DidUpdateInputFormatCombined(JSONNode jsonData)
        {
            logger.Warn("Combined input formats are not supported: " + JSONSerializer.JSONNodeToString(jsonData));
        }

        /// <summary>
        /// {"DeviceID", "PortID", "Value": {"Mode", "SIValues", "RawValues"}}
        /// </summary>
        public void DidUpdateValueData(JSONNode jsonData)
        {
            LEGOValue newValue = new LEGOValue(jsonData.GetDictionary()["Value"]);
            LEGOValue oldValue = ValueForMode(newValue.Mode);
            values[newValue.Mode] = newValue;
            NotifySpecificObservers(oldValue, newValue);
        }

        public void DidReachBufferFullAndDiscardedCommandID(JSONNode jsonData)
        {
            logger.Warn("Hub discarded command " + jsonData.GetDictionary()["CommandID"].GetInt());
        }

        public void DidBecomeReadyForNewCommandForService(JSONNode jsonData)
        {
        }

        public void DidCompleteCommandID(JSONNode jsonData)
        {
        }

        [Serializable]
        private class UpdateInputFormatCommand : LEGOServiceCommand
        {
            public int Mode;

            public UpdateInputFormatCommand() : base("Service", "UpdateInputFormat")
            {
            }
        }
    }
}
