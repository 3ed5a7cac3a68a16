/*
 * Defines a plain motor service and its commands. Each command is sent under the "Motor" group
 * with its own action name, and only SetPowerCommand carries a parameter, the Power value.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ZenvaRio
{
  public class LEGOMotor : LEGOService
  {
    internal LEGOMotor(JSONNode jsonData, ILEGODevice legoDevice)
      : base(jsonData, legoDevice)
    {
    }
    
    [Serializable]
    public abstract class MotorCommand : LEGOServiceCommand
    {
      protected MotorCommand(string commandName) : base("Motor", commandName)
      {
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

    /// <summary>
    /// This is a separate type from LEGOMotorWithTacho.BrakeCommand, which uses the
    /// "MotorWithTacho" group instead.
    /// </summary>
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
  }
}
