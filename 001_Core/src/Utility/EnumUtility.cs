/*
 * Extension helpers for flag enums and for enum lookup by name. Append, Remove and Has box both
 * operands and unbox them to int, so they work only for enums whose underlying type is int; other
 * types throw InvalidCastException at the unboxing.
 */
using System;

namespace Utility
{
    public static class EnumUtility
    {
        /// <summary>
        /// Sets the bits of value; for example, with Read = 1 and Write = 2, Read.Append(Write)
        /// gives 3.
        /// </summary>
        public static T Append<T>(this Enum type, T value) where T : struct
        {
            return (T)(object)(((int)(object)type | (int)(object)value));
        }

        public static T Remove<T>(this Enum type, T value) where T : struct
        {
            return (T)(object)(((int)(object)type & ~(int)(object)value));
        }

        public static bool Has<T>(this Enum type, T value) where T : struct
        {
            // True only when every bit of value is set in type, so a zero value always gives true.
            return (((int)(object)type & (int)(object)value) == (int)(object)value);
        }

        public static bool TryParse<T>(string name, bool isCaseSensitive, out T value) where T : struct
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("Type parameter must be an enum");
            }
            var values = Enum.GetNames(typeof(T));

            // Enum.GetValues sorts by unsigned value, so on failure value is the member with the
            // smallest value; an enum with no members makes [0] throw.
            value = (Enum.GetValues(typeof(T)) as T[])[0];

            for (var i = 0; i < values.Length; ++i)
            {
                // Matching is ordinal; with isCaseSensitive false, "red" matches a member named
                // Red.
                if (string.Equals(values[i],name, isCaseSensitive? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                {
                    value = (T)Enum.Parse(typeof(T), values[i]);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first T attribute on the member, or null. A value with no named member, such
        /// as a combined flag, formats as a number that GetMember cannot find, so memInfo[0]
        /// throws.
        /// </summary>
        public static T GetAttribute<T>(this Enum enumVal) where T:Attribute
        {
            var type = enumVal.GetType();
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }
    }
}
