// Stand-in for the device SDK's logger (LEGO.SiCP.Logger): loggers that write to the Unity console.
using System;

namespace LEGO.SiCP.Logger
{
    public interface ILog
    {
        bool IsVerboseEnabled { get; }

        void Verbose(string message);

        void Debug(string message);

        void Warn(string message);

        void Error(string message);
    }

    /// <summary>
    /// Hands out one logger per class. The level is fixed at warnings: verbose and debug lines are
    /// dropped, and warnings and errors reach the console with the class name in front.
    /// </summary>
    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            return new ConsoleLog(type.Name);
        }

        private class ConsoleLog : ILog
        {
            private readonly string name;

            public ConsoleLog(string name)
            {
                this.name = name;
            }

            public bool IsVerboseEnabled => false;

            public void Verbose(string message)
            {
            }

            public void Debug(string message)
            {
            }

            public void Warn(string message)
            {
                UnityEngine.Debug.LogWarning(name + ": " + message);
            }

            public void Error(string message)
            {
                UnityEngine.Debug.LogError(name + ": " + message);
            }
        }
    }
}
