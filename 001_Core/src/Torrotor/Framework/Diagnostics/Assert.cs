/*
 * Logs failed conditions to Unity's console without throwing, so execution carries on past a
 * failed assert: critical ones as errors and minor ones as warnings. Named flags live in one
 * static set shared by the whole program, so one piece of code can set a flag and another can
 * assert that it is or is not set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torrotor.Framework.Diagnostics
{
    /// <summary>
    /// Asserts that log a failed condition: a critical one as an error, a minor one as a warning.
    /// Named flags are set and cleared at run time, and asserted present or absent.
    /// </summary>
    public static class Assert
    {
        /// <summary>
        /// Because this is a set, setting a flag twice keeps one entry and a single UnsetFlag
        /// clears it, and unsetting an absent flag does nothing.
        /// </summary>
        private static readonly HashSet<string> flags = new HashSet<string>();

        public static void Critical(bool condition, string message)
        {
            if (!condition)
            {
                Debug.LogError("Critical assert failed: " + message);
            }
        }

        public static void CriticalFormat(bool condition, string message, params object[] args)
        {
            // The message is formatted only on failure, so a passing check makes no string.Format
            // call.
            if (!condition)
            {
                Critical(false, string.Format(message, args));
            }
        }

        public static void Minor(bool condition, string message)
        {
            if (!condition)
            {
                Debug.LogWarning("Minor assert failed: " + message);
            }
        }

        public static void MinorFormat(bool condition, string message, params object[] args)
        {
            if (!condition)
            {
                Minor(false, string.Format(message, args));
            }
        }

        public static void SetFlag(string flagName)
        {
            flags.Add(flagName);
        }

        public static void UnsetFlag(string flagName)
        {
            flags.Remove(flagName);
        }

        public static void HasFlag(string flagName, string message)
        {
            // Logs an error when the flag is absent, while DoesntHaveFlag logs one when it is
            // present.
            Critical(flags.Contains(flagName), message);
        }

        public static void DoesntHaveFlag(string flagName, string message)
        {
            Critical(!flags.Contains(flagName), message);
        }

        public static void DoesntHaveFlagFormat(string flagName, string message, params object[] args)
        {
            CriticalFormat(!flags.Contains(flagName), message, args);
        }
    }
}
