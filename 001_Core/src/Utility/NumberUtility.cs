/*
 * Mirrors a value inside a closed range, or logs an error and returns the value unchanged when it
 * lies outside the range.
 */
using UnityEngine;

namespace Utility
{
    public class NumberUtility
    {
        public static float ReverseNumberWithinRange(float number, float min, float max)
        {
            float newNumber = number;

            if (number >= min && number <= max)
            {
                // Reflects around the midpoint: with min 0 and max 10, 3 becomes 7 and 5 stays 5.
                newNumber = (min + max) - number;
            }

            else
            {
                Debug.LogError("Number exceed expected range of [" + min + "-" + max + "].");
            }

            return newNumber;
        }
    }
}
