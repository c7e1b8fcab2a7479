/*
 * Fallback helpers for settings values: clamping numbers to a range, keeping a value only if it is
 * a defined enum member or in a list, and type-checking an object. Each returns the given default
 * instead of throwing, and only SafeCast logs.
 */
namespace IxbeVel.Immittance.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValdaVan.Modules.Common.Logger.Interface;

    public static class ValidationUtil
    {
        /// <summary>
        /// min is applied last, so it wins when min exceeds max: EnsureRange(this 5, 10, 0) gives 10.
        /// </summary>
        public static int EnsureRange(this int newValue, int min, int max) => Math.Max(Math.Min(newValue, max), min);

        /// <summary>
        /// Same rule as the int overload: min wins when it exceeds max.
        /// </summary>
        public static double EnsureRange(this double newValue, double min, double max) => Math.Max(Math.Min(newValue, max), min);

        public static T EnsureValidEnum<T>(this T newValue, T defaultValue)
        {
            // A combination of flag values that is not itself a named member is not defined, so it
            // falls back to the default.
            if (Enum.IsDefined(typeof(T), newValue))
            {
                return newValue;
            }

            return defaultValue;
        }

        public static T EnsureValidValue<T>(this T newValue, List<T> validValues, T defaultValue)
        {
            bool isNewValueInValidValues = validValues.Contains(newValue);
            return isNewValueInValidValues ? newValue : defaultValue;
        }

        public static T SafeCast<T>(this object newValueObject, T backupValue, ILogger logger)
        {
            // A null object never matches, so it gets the backup value and is logged with an empty
            // actual type.
            if (newValueObject is T)
            {
                return (T)newValueObject;
            }

            var errorMessage = string.Format("Wrong type of measurement settings value expected: '{0}' actual: {1}", typeof(T), newValueObject?.GetType());
            logger.WriteError(errorMessage);

            return backupValue;
        }
    }
}
