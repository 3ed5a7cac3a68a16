/*
 * Data types for the device model: a serializable command holding a handler and a name, a single
 * tacho motor built from JSON, an immutable float range, and a voltage sensor service that exposes
 * its mode-0 value and forwards mode-0 value changes to voltage-sensor delegates.
 */
using System;
using System.Linq;
using LEGO.SiCP.Logger;
using UnityEngine;

namespace ZenvaRio {
    [Serializable]
    public class Command {
        public string CommandHandler;
        public string CommandName;

        public Command(string commandHandler, string commandName) {
            CommandHandler = commandHandler;
            CommandName = commandName;
        }
    }

    public class LEGOSingleMotorWithTacho : LEGOMotorWithTacho {
        internal LEGOSingleMotorWithTacho(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice) {}
    }

    public struct LEGOValueRange {
        public LEGOValueRange(float min, float max) {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// Readonly fields set only by the constructor, so a range never changes once made; a
        /// default struct has both bounds at 0.
        /// </summary>
        private readonly float min;
        private readonly float max;

        public float Max => max;

        public float Min => min;
    }

    public class LEGOVoltageSensor : LEGOService {
        public LEGOVoltageSensor(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice) {}

        public LEGOValue MilliVolts => ValueForMode(0);

        protected override void NotifySpecificObservers(LEGOValue oldValue, LEGOValue newValue) {
            // Updates for any other mode are ignored here, so delegates hear only about the same
            // mode that MilliVolts reads.
            if (newValue.Mode == 0) {
                _delegates.OfType<ILEGOVoltageSensorDelegate>()
                    .ForEach(serviceDelegate =>
                                 serviceDelegate.DidUpdateMilliVolts(this, oldValue, newValue));
            }
        }
    }
}
