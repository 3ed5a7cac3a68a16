/*
 * Connects one LEGO hub to the train controller module in both directions. Init stores the device,
 * subscribes to its battery and alert events, picks out the motor, light, colour sensor, move
 * sensor and sound player services by their exact runtime type, sets their input modes and
 * registers this object as sensor delegate. The command methods then send power, brake, light and
 * sound commands to whichever of those services was found. Sensor and device callbacks forward
 * speed, wheel count, colour tags, battery level and alerts to ITrainControllerModule through
 * GameEngine. BlockMovement suppresses motor commands and the speed and tag callbacks, and
 * RemoveListeners undoes Init so that another device can be attached.
 */
using UnityEngine;
using ZenvaRio;
using Core.Interface;
using System.Collections.Generic;

public class PhysicalTrainController : ILEGOMoveSensorDelegate, ILEGOColorSensorDelegate, ILEGOServiceDelegate
{
    private ILEGODevice device;

    private LEGOMotor motor;
    private LEGORGBLight rgbLight;
    private LEGOColorSensor colorSensor;
    private LEGOMoveSensor moveSensor;
    private LEGOSoundPlayer soundPlayer;

    private bool blockMovement;

    private LEGOMoveSensor.LEMoveSensorMode currentMoveSensorMode;

    /// <summary>
    /// Fixed index for each supported colour tag; a tag missing from this map has no index.
    /// </summary>
    public static Dictionary<ColorTag, int> colorOrder = new Dictionary<ColorTag, int>()
    {
        {ColorTag.Blue, 0},
        {ColorTag.Green, 1},
        {ColorTag.Red, 2},
        {ColorTag.White, 3},
        {ColorTag.Yellow, 4},
    };

    /// <summary>
    /// Returns -1 for any colour not among the five tags in colorOrder.
    /// </summary>
    public static int GetColorTagIndex(ColorTag color)
    {
        if(colorOrder.ContainsKey(color))
        {
            return colorOrder[color];
        }

        return -1;
    }

    public ILEGODevice Device
    {
        get { return device; }
    }

    public bool BlockMovement
    {
        get { return blockMovement; }
        set { blockMovement = value; }
    }

    public bool HasDeviceConnected()
    {
        return device != null;
    }

    /// <summary>
    /// Call RemoveListeners before calling Init with another device, because Init only adds
    /// subscriptions and overwrites the service fields it finds.
    /// </summary>
    public void Init(ILEGODevice device)
    {
        this.device = device;

        device.OnBatteryLevelPercentageUpdated += Device_OnBatteryLevelPercentageUpdated;
        device.OnAlertStateUpdated += Device_OnAlertStateUpdated;

        foreach (ILEGOService service in device.Services)
        {
            System.Type type = service.GetType();
            // The type comparison is exact, so a subclass of a service type matches no branch; if
            // several services share a type, the last one wins.
            if (type == typeof(LEGOMotor))
            {
                motor = (LEGOMotor)service;
            }
            else if (type == typeof(LEGORGBLight))
            {
                rgbLight = (LEGORGBLight)service;
                rgbLight.UpdateCurrentInputFormatWithNewMode((int)LEGORGBLight.LERGBLightMode.Discrete);
            }
            else if (type == typeof(LEGOColorSensor))
            {
                colorSensor = (LEGOColorSensor)service;
                colorSensor.UpdateCurrentInputFormatWithNewMode((int)LEGOColorSensor.LEColorSensorMode.Tag);
                colorSensor.RegisterDelegate(this);
            }
            else if (type == typeof(LEGOMoveSensor))
            {
                moveSensor = (LEGOMoveSensor)service;
                // Applies the mode last chosen through SetMoveSensorMode, so a mode set before
                // connecting takes effect here; if none was chosen, the enum's default value is
                // used.
                moveSensor.UpdateCurrentInputFormatWithNewMode((int)currentMoveSensorMode);
                moveSensor.RegisterDelegate(this);
            }
            else if (type == typeof(LEGOSoundPlayer))
            {
                soundPlayer = (LEGOSoundPlayer)service;
                soundPlayer.UpdateCurrentInputFormatWithNewMode((int)LEGOSoundPlayer.LESoundPlayerMode.Tone);
            }
        }

        // Pushes the current battery level at once instead of waiting for the first update event.
        Device_OnBatteryLevelPercentageUpdated(device, device.BatteryLevel);
    }

    public void RemoveListeners()
    {
        if(device != null)
        {
            device.OnAlertStateUpdated -= Device_OnAlertStateUpdated;
            device.OnBatteryLevelPercentageUpdated -= Device_OnBatteryLevelPercentageUpdated;
        }

        if(colorSensor != null)
        {
            colorSensor.UnregisterDelegate(this);
        }

        if(moveSensor != null)
        {
            moveSensor.UnregisterDelegate(this);
        }

        // The service references go with the device, so no command reaches the old services and a
        // later Init finds only the new hub's.
        device = null;
        motor = null;
        rgbLight = null;
        colorSensor = null;
        moveSensor = null;
        soundPlayer = null;
    }

    #region COMMANDS
    public void SetSpeed(float speed)
    {
        if(blockMovement)
        {
            return;
        }

        if (motor == null)
            return;

        // Speed is clamped to -1..1 and sent as whole-percent power: 0.456 becomes 46, 1.5 is
        // clamped to 1 and becomes 100, and -0.3 becomes -30.
        float newSpeed = Mathf.Clamp(speed, -1f, 1f);
        Debug.Log("SetSpeed : " + newSpeed);
        LEGOMotor.SetPowerCommand cmd = new LEGOMotor.SetPowerCommand();
        cmd.RequestFeedback = false;
        cmd.Power = Mathf.RoundToInt(newSpeed * 100);

        motor.SendCommand(cmd);
    }

    public void SendBrakeCommand()
    {
        if (blockMovement)
        {
            return;
        }

        if (motor == null)
            return;

        LEGOMotor.BrakeCommand cmd = new LEGOMotor.BrakeCommand();
        motor.SendCommand(cmd);
    }

    public void SetMoveSensorMode(LEGOMoveSensor.LEMoveSensorMode mode)
    {
        // Stored even when no move sensor is attached, so that Init can apply it later.
        currentMoveSensorMode = mode;

        if(moveSensor != null)
        {
            moveSensor.UpdateCurrentInputFormatWithNewMode((int)currentMoveSensorMode);
        }
    }

    public void ToggleLight(bool openLight)
    {
        // Maps on and off to the light's White and Off colour indexes.
        SetLightColor(openLight
            ? (int)LEGORGBLight.LERGBLightIndex.White
            : (int)LEGORGBLight.LERGBLightIndex.Off);
    }

    /// <summary>
    /// Sends the index as given in a colour-index command; without a light service the call does
    /// nothing.
    /// </summary>
    public void SetLightColor(int index)
    {
        if (rgbLight == null)
            return;

        LEGORGBLight.SetColorIndexCommand cmd = new LEGORGBLight.SetColorIndexCommand();
        cmd.ColorIndex = index;
        cmd.RequestFeedback = false;
        rgbLight.SendCommand(cmd);

    }

    public void PlaySound(LEGOSoundPlayer.LESoundPlayerSound sound)
    {
        if (soundPlayer == null)
            return;

        LEGOSoundPlayer.PlaySoundIndexCommand cmd = new LEGOSoundPlayer.PlaySoundIndexCommand();
        cmd.Value = sound;
        cmd.RequestFeedback = false;

        soundPlayer.SendCommand(cmd);
    }

    public void PlayTone(LEGOSoundPlayer.LESoundPlayerTone tone)
    {
        if (soundPlayer == null)
            return;

        LEGOSoundPlayer.PlayToneIndexCommand cmd = new LEGOSoundPlayer.PlayToneIndexCommand();
        cmd.Value = tone;
        cmd.RequestFeedback = false;

        soundPlayer.SendCommand(cmd);
    }

    /// <summary>
    /// Switches the sound player's input mode, which Init starts in Tone mode.
    /// </summary>
    public void ChangeSoundMode(LEGOSoundPlayer.LESoundPlayerMode mode)
    {
        if (soundPlayer == null)
            return;

        soundPlayer.UpdateCurrentInputFormatWithNewMode((int)mode);
    }
    #endregion

    /// <summary>
    /// Also called directly at the end of Init to report the starting level.
    /// </summary>
    private void Device_OnBatteryLevelPercentageUpdated(ILEGODevice device, int percentage)
    {
        GameEngine.Module<ITrainControllerModule>().SetBatteryLevel(percentage);
    }

    private void Device_OnAlertStateUpdated(ILEGODevice device, HubAlertType alert, bool isActive)
    {
        GameEngine.Module<ITrainControllerModule>().NotifyAlert(alert, isActive);
    }

    #region LEGO DELEGATES
    public void DidUpdateSpeed(LEGOMoveSensor moveSensor, LEGOValue oldSpeed, LEGOValue newSpeed)
    {
        if(blockMovement)
        {
            return;
        }

        // The first SI value is taken as the speed, and an update without SI values is ignored.
        if (newSpeed.SIValues.Length > 0)
        {
            GameEngine.Module<ITrainControllerModule>().SetSpeedFromDevice(newSpeed.SIValues[0]);
        }
    }

    public void DidUpdateCount(LEGOMoveSensor moveSensor, LEGOValue oldCount, LEGOValue newCount)
    {
        // Not gated by BlockMovement, so the wheel count keeps updating while movement is blocked;
        // the raw value is cast to int, which drops any fraction.
        GameEngine.Module<ITrainControllerModule>().ToyTrainTachoWheelCount = (int)newCount.RawValues[0];
    }

    public void DidUpdateColorIndexFrom(LEGOColorSensor colorSensor, LEGOValue oldColorIndex, LEGOValue newColorIndex)
    {
    }

    public void DidUpdateReflectionFrom(LEGOColorSensor colorSensor, LEGOValue oldReflection, LEGOValue newReflection)
    {
    }

    public void DidUpdateTagFrom(LEGOColorSensor colorSensor, LEGOValue oldColorIndex, LEGOValue newColorIndex)
    {
        if(blockMovement)
        {
            return;
        }

        if (newColorIndex.SIValues.Length > 0)
        {
            // The SI value is cast through int to ColorTag, so a number that matches no ColorTag
            // member still passes on as a ColorTag value.
            ColorTag color = (ColorTag)(int)newColorIndex.SIValues[0];
            GameEngine.Module<ITrainControllerModule>().ColorTagScan(color);
        }
    }
    #endregion
}
