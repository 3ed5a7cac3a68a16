/*
 * Models a motor with a rotation sensor that reads speed, position and power by mode. It relays
 * each updated value to tacho-motor delegates according to the mode the value arrived in, and it
 * defines the commands sent under the "MotorWithTacho" group. Three small interfaces expose
 * setters for a power cap, an end state or a profile configuration, so callers can fill those
 * options without knowing the concrete command. The degrees, position and milliseconds speed
 * commands inherit from SetSpeedCommand and replace its command name in their own constructors.
 */
using System;
using UnityEngine;

namespace ZenvaRio
{
  public abstract class LEGOMotorWithTacho : LEGOService
  {
    /// <summary>
    /// This is the default for the MaxPower fields of HoldCommand and SetSpeedCommand, which start
    /// at 100 unless SetMaxPower overrides them.
    /// </summary>
    public const int MaxAllowedPower = 100;
    
    protected LEGOMotorWithTacho(JSONNode jsonData, ILEGODevice legoDevice)
      : base(jsonData, legoDevice)
    {
    }

    /// <summary>
    /// This is Unknown when no input format is set. Otherwise the raw mode number is cast, so a
    /// number with no matching member gives an unnamed enum value rather than Unknown.
    /// </summary>
    public MotorWithTachoMode MotorWithTachoMode => InputFormat == null ? MotorWithTachoMode.Unknown : (MotorWithTachoMode) InputFormat.Mode;
    
    public bool IsInternalMotor => IsInternalService;
    public LEGOValue Speed => ValueForMode ((int) MotorWithTachoMode.Speed);
    public LEGOValue Position => ValueForMode ((int) MotorWithTachoMode.Position);
    public LEGOValue Power => ValueForMode ((int) MotorWithTachoMode.Power);

    protected override void NotifySpecificObservers (LEGOValue oldValue, LEGOValue newValue)
    {
      // Dispatch goes by the mode of the new value, not the current input format, so each delegate
      // callback matches the reading it receives.
      switch ((MotorWithTachoMode) newValue.Mode) {
        case MotorWithTachoMode.Power:
          _delegates.OfType<ILEGOMotorWithTachoDelegate> ().ForEach (serviceDelegate => {
            serviceDelegate.DidUpdatePower (this, oldValue, newValue);
          });
          break;
        case MotorWithTachoMode.Speed:
          _delegates.OfType<ILEGOMotorWithTachoDelegate> ().ForEach (serviceDelegate => {
            serviceDelegate.DidUpdateSpeed (this, oldValue, newValue);
          });
          break;
        case MotorWithTachoMode.Position:
          _delegates.OfType<ILEGOMotorWithTachoDelegate> ().ForEach (serviceDelegate => {
            serviceDelegate.DidUpdatePosition (this, oldValue, newValue);
          });
          break;
        // Any other mode, Unknown included, reaches no delegate and is only logged as an error.
        default:
          logger.Error ("Received updated value for TachoMotor with unknown mode: " + newValue.Mode);
          break;
      }
    }

    /// <summary>
    /// This runs in the static initializer, so the current method's declaring type is this class
    /// and the logger is named after it.
    /// </summary>
    private static LEGO.SiCP.Logger.ILog logger = LEGO.SiCP.Logger.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    //MARK: LEGOServiceCommands
    
    [Serializable]
    public abstract class MotorCommand : LEGOServiceCommand
    {
      /// <summary>
      /// Every tacho command shares this group name, and each subclass passes only its own command
      /// name.
      /// </summary>
      protected MotorCommand(string commandName) : base("MotorWithTacho", commandName)
      {
      }
    }

    [Serializable]
    public class PresetEncoderCommand : MotorCommand
    {
      public int Preset;

      public PresetEncoderCommand() : base("PresetEncoder")
      {
      }
    }
    
    [Serializable]
    public class SetAccProfileDurationCommand : MotorCommand
    {
      public int Duration;
      public int ProfileNo;

      public SetAccProfileDurationCommand() : base("SetAccProfileDuration")
      {
      }
    }
    
    [Serializable]
    public class SetDecProfileDurationCommand : MotorCommand
    {
      public int Duration;
      public int ProfileNo;

      public SetDecProfileDurationCommand() : base("SetDecProfileDuration")
      {
      }
    }
    
    [Serializable]
    public class BrakeCommand : MotorCommand
    {
      public BrakeCommand() : base("Brake")
      {
      }
    }
    
    [Serializable]
    public class DriftCommand : MotorCommand
    {
      public DriftCommand() : base("Drift")
      {
      }
    }

    public interface IMotorCommandWithMaxPower
    {
      void SetMaxPower(int maxPower);
    }

    public interface IMotorCommandWithEndState
    {
      void SetEndState(MotorWithTachoEndState endState);
    }

    public interface IMotorCommandWithProfileConfig
    {
      void SetProfileConfiguration(MotorWithTachoProfileConfiguration profileConfig);
    }
    
    [Serializable]
    public class HoldCommand : MotorCommand, IMotorCommandWithMaxPower
    {         
      public int MaxPower = MaxAllowedPower;

      public HoldCommand() : base("Hold")
      {
      }

      public void SetMaxPower(int maxPower)
      {
        MaxPower = maxPower;
      }
    }
    
    [Serializable]
    public class SetPowerCommand : MotorCommand
    {
      public int Power;

      public SetPowerCommand() : base("SetPower")
      {
      }
    }
    
    [Serializable]
    public class SetSpeedCommand : MotorCommand, IMotorCommandWithMaxPower, IMotorCommandWithProfileConfig
    {
      /// <summary>
      /// The degrees, position and milliseconds variants inherit this field, so they also carry
      /// Speed, ProfileConfig and MaxPower.
      /// </summary>
      public int Speed;
      /// <summary>
      /// This stays at its type's default until SetProfileConfiguration assigns a value.
      /// </summary>
      public MotorWithTachoProfileConfiguration ProfileConfig;
      public int MaxPower = MaxAllowedPower;

      public SetSpeedCommand() : base("SetSpeed")
      {}

      public void SetMaxPower(int maxPower)
      {
        MaxPower = maxPower;
      }

      public void SetProfileConfiguration(MotorWithTachoProfileConfiguration profileConfig)
      {
        ProfileConfig = profileConfig;
      }
    }
    
    [Serializable]
    public class SetSpeedDegreesCommand : SetSpeedCommand, IMotorCommandWithEndState
    {
      public int Degrees;
      /// <summary>
      /// This is Braking unless SetEndState is called. Each of the three end-state commands
      /// declares its own copy of this field with the same default.
      /// </summary>
      public MotorWithTachoEndState EndState = MotorWithTachoEndState.Braking;   

      /// <summary>
      /// The base SetSpeedCommand constructor runs first and sets "SetSpeed". This assignment must
      /// come after it, or the command would keep the plain SetSpeed name.
      /// </summary>
      public SetSpeedDegreesCommand()
      {
        CommandName = "SetSpeedDegrees";
      }

      public void SetEndState(MotorWithTachoEndState endState)
      {
        EndState = endState;
      }
    }

    [Serializable]
    public class SetSpeedPositionCommand : SetSpeedCommand, IMotorCommandWithEndState
    {
      /// <summary>
      /// This is the target position, sent alongside the Speed inherited from SetSpeedCommand.
      /// </summary>
      public int Position;
      
      public MotorWithTachoEndState EndState = MotorWithTachoEndState.Braking;   
      
      public SetSpeedPositionCommand()
      {
        CommandName = "SetSpeedPosition";
      }

      public void SetEndState(MotorWithTachoEndState endState)
      {
        EndState = endState;
      }
    }

    [Serializable]
    public class SetSpeedMilliSecondsCommand : SetSpeedCommand, IMotorCommandWithEndState
    {
      public int MilliSeconds;
      
      public MotorWithTachoEndState EndState = MotorWithTachoEndState.Braking;   
      
      public SetSpeedMilliSecondsCommand()
      {
        CommandName = "SetSpeedMilliSeconds";
      }

      public void SetEndState(MotorWithTachoEndState endState)
      {
        EndState = endState;
      }
    }
  }
}
