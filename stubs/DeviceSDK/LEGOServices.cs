// Stand-in for the device SDK's light, colour sensor and sound player services of the train hub.
using System;

namespace ZenvaRio
{
    public interface ILEGOColorSensorDelegate : ILEGOServiceDelegate
    {
        void DidUpdateColorIndexFrom(LEGOColorSensor colorSensor, LEGOValue oldColorIndex, LEGOValue newColorIndex);

        void DidUpdateReflectionFrom(LEGOColorSensor colorSensor, LEGOValue oldReflection, LEGOValue newReflection);

        void DidUpdateTagFrom(LEGOColorSensor colorSensor, LEGOValue oldColorIndex, LEGOValue newColorIndex);
    }

    public class LEGORGBLight : LEGOService
    {
        public enum LERGBLightMode
        {
            Discrete
        }

        /// <summary>
        /// The ends of the hub's colour palette; the indices between are other colours.
        /// </summary>
        public enum LERGBLightIndex
        {
            Off = 0,
            White = 10
        }

        internal LEGORGBLight(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice)
        {
        }

        [Serializable]
        public class SetColorIndexCommand : LEGOServiceCommand
        {
            public int ColorIndex;

            public SetColorIndexCommand() : base("RGBLight", "SetColorIndex")
            {
            }
        }
    }

    public class LEGOColorSensor : LEGOService
    {
        public enum LEColorSensorMode
        {
            Color,
            Tag,
            Reflection
        }

        internal LEGOColorSensor(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice)
        {
        }

        /// <summary>
        /// Each mode reaches its own delegate method; any other mode reaches none.
        /// </summary>
        protected override void NotifySpecificObservers(LEGOValue oldValue, LEGOValue newValue)
        {
            foreach (ILEGOColorSensorDelegate sensorDelegate in _delegates.OfType<ILEGOColorSensorDelegate>())
            {
                switch ((LEColorSensorMode)newValue.Mode)
                {
                    case LEColorSensorMode.Color:
                        sensorDelegate.DidUpdateColorIndexFrom(this, oldValue, newValue);
                        break;
                    case LEColorSensorMode.Tag:
                        sensorDelegate.DidUpdateTagFrom(this, oldValue, newValue);
                        break;
                    case LEColorSensorMode.Reflection:
                        sensorDelegate.DidUpdateReflectionFrom(this, oldValue, newValue);
                        break;
                }
            }
        }
    }

    public class LEGOSoundPlayer : LEGOService
    {
        public enum LESoundPlayerMode
        {
            Sound,
            Tone
        }

        public enum LESoundPlayerSound
        {
            Sound4 = 4
        }

        public enum LESoundPlayerTone
        {
            Low,
            Medium,
            High
        }

        internal LEGOSoundPlayer(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice)
        {
        }

        [Serializable]
        public class PlaySoundIndexCommand : LEGOServiceCommand
        {
            public LESoundPlayerSound Value;

            public PlaySoundIndexCommand() : base("SoundPlayer", "PlaySoundIndex")
            {
            }
        }

        [Serializable]
        public class PlayToneIndexCommand : LEGOServiceCommand
        {
            public LESoundPlayerTone Value;

            public PlayToneIndexCommand() : base("SoundPlayer", "PlayToneIndex")
            {
            }
        }
    }
}
