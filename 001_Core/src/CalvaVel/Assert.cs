/*
 * Every method carries a Conditional attribute on the ASSERT symbol. Unless a caller's build
 * defines that symbol, the compiler removes the call and the evaluation of its arguments. When it
 * is defined, each call forwards to the matching Torrotor assert, so Critical and Minor checks and
 * the named flag checks behave as that class decides.
 */
using Torrotor.Framework.Diagnostics;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace CalvaVel
{
    /// <summary>
    /// Forwards calls to the Torrotor Assert class under a shorter local name.
    /// </summary>
    internal static class Assert
    {
        [Conditional(Condition)]
        public static void Critical(bool condition, string message)
        {
            global::Torrotor.Framework.Diagnostics.Assert.Critical(condition, message);
        }

        [Conditional(Condition)]
        public static void CriticalFormat(bool condition, string message, params object[] args)
        {
            global::Torrotor.Framework.Diagnostics.Assert.CriticalFormat(condition, message, args);
        }

        [Conditional(Condition)]
        public static void DoesntHaveFlag(string flagName, string message)
        {
            global::Torrotor.Framework.Diagnostics.Assert.DoesntHaveFlag(flagName, message);
        }

        [Conditional(Condition)]
        public static void DoesntHaveFlagFormat(string flagName, string message, params object[] args)
        {
            global::Torrotor.Framework.Diagnostics.Assert.DoesntHaveFlagFormat(flagName, message, args);
        }

        [Conditional(Condition)]
        public static void HasFlag(string flagName, string message)
        {
            global::Torrotor.Framework.Diagnostics.Assert.HasFlag(flagName, message);
        }

        /// <summary>
        /// Formats the message here with string.Format and calls the plain HasFlag, while the other
        /// Format variants pass their arguments through to the Torrotor Format method.
        /// </summary>
        [Conditional(Condition)]
        public static void HasFlagFormat(string flagName, string message, params object[] args)
        {
            global::Torrotor.Framework.Diagnostics.Assert.HasFlag(flagName, string.Format(message, args));
        }

        [Conditional(Condition)]
        public static void Minor(bool condition, string message)
        {
            global::Torrotor.Framework.Diagnostics.Assert.Minor(condition, message);
        }

        [Conditional(Condition)]
        public static void MinorFormat(bool condition, string message, params object[] args)
        {
            global::Torrotor.Framework.Diagnostics.Assert.MinorFormat(condition, message, args);
        }

        [Conditional(Condition)]
        public static void SetFlag(string flagName)
        {
            global::Torrotor.Framework.Diagnostics.Assert.SetFlag(flagName);
        }

        [Conditional(Condition)]
        public static void UnsetFlag(string flagName)
        {
            global::Torrotor.Framework.Diagnostics.Assert.UnsetFlag(flagName);
        }

        /// <summary>
        /// The symbol every Conditional attribute here tests. A build must define it for any of
        /// these calls to be compiled in.
        /// </summary>
        private const string Condition = "ASSERT";
    }
}
