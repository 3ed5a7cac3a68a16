/*
 * Turns the text forms of recorded values into bools and vectors. The position and location
 * readers split a record on ':' and pass each field to ParseBool or ParseVector3, which reads its
 * numbers through ParseFloats.
 */
using System.Globalization;
using UnityEngine;

namespace AlleTo.Utils
{
    /// <summary>
    /// Parses the text forms of recorded values. Fields are separated by ':' and vector components
    /// by ',', with optional brackets as in "(1.0, 2.0, 3.0)"; a bool is "true" or "1".
    /// </summary>
    public static class StringUtil
    {
        public static bool ParseBool(string text)
        {
            // Surrounding spaces are dropped first, so " True " is true; any other text, such as
            // "yes" or "0", is false.
            text = text.Trim();
            return text == "1" || string.Equals(text, "true", System.StringComparison.OrdinalIgnoreCase);
        }

        public static Vector2 ParseVector2(string text)
        {
            float[] values = ParseFloats(text);
            // Only the first two components are read: a third is ignored, and fewer than two
            // throws IndexOutOfRangeException.
            return new Vector2(values[0], values[1]);
        }

        public static Vector3 ParseVector3(string text)
        {
            float[] values = ParseFloats(text);
            return new Vector3(values[0], values[1], values[2]);
        }

        /// <summary>
        /// Reads "isLocal:position".
        /// </summary>
        public static void ParsePosition3D(string text, ref bool isLocal, ref Vector3 position)
        {
            // Fields past the second are ignored, so a location record "1:(0,0,0):(0,90,0)" also
            // reads here as a local position.
            string[] fields = text.Split(':');
            isLocal = ParseBool(fields[0]);
            position = ParseVector3(fields[1]);
        }

        /// <summary>
        /// Reads "isLocal:position:rotation".
        /// </summary>
        public static void ParseLocation(string text, ref bool isLocal, ref Vector3 position, ref Vector3 rotation)
        {
            string[] fields = text.Split(':');
            isLocal = ParseBool(fields[0]);
            position = ParseVector3(fields[1]);
            rotation = ParseVector3(fields[2]);
        }

        private static float[] ParseFloats(string text)
        {
            // Spaces are trimmed before the brackets, so " (1.0, 2.0) " becomes "1.0, 2.0" and
            // then the parts "1.0" and "2.0".
            string[] parts = text.Trim().Trim('(', ')').Split(',');
            float[] values = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                // Invariant culture keeps '.' as the decimal mark on any device locale, which
                // matters because ',' already separates the components.
                values[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            }
            return values;
        }
    }
}
