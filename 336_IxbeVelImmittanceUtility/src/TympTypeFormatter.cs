namespace IxbeVel.Immittance.Utility
{
    using System;
    using System.Linq;
    using IxbeVel.Immittance.Interface.Tymp;

    /// <summary>
    /// Converts TympType enum values to descriptive strings.
    /// </summary>
    public static class TympTypeFormatter
    {
        /// <summary>
        /// Gets the string representation of the specified tymp type.
        /// </summary>
        /// <param name="type">Tymp type.</param>
        /// <returns>String representation of the tymp type.</returns>
        public static string GetString(TympType type)
        {
            // Only Deep and Shallow get custom labels; other values use the enum name, and an
            // undefined value gives its number.
            switch (type)
            {
                case TympType.Deep:
                    return "Ad";
                case TympType.Shallow:
                    return "As";
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// Gets all tymp types as strings.
        /// </summary>
        public static string[] GetAllStrings()
        {
            // Order follows the enum's underlying values, not declaration order.
            return Enum.GetValues(typeof(TympType))
                .Cast<TympType>()
                .Select(type => GetString(type))
                .ToArray();
        }
    }
}
