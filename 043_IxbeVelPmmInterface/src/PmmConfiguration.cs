namespace IxbeVel.Pmm.Interface
{
    /// <summary>
    /// Class to make temporary changes to some configurations
    /// </summary>
    public class PmmConfiguration
    {
        /// <summary>
        /// Gets the preferred value.
        /// </summary>
        /// <typeparam name="T">The type of the return value</typeparam>
        /// <param name="configurationValue">The configuration value.</param>
        /// <param name="templateValue">The template value.</param>
        /// <param name="isWysiwyg">Set a bool so the type will be WYSIWYG (what you see is what you get) instead of WYSINWYAG (whay you see is not what you actually get).</param>
        /// <returns>The value </returns>
        public static T GetPreferredValue<T>(T configurationValue, T templateValue, bool isWysiwyg)
        {
            // For a value type the null check is always false, so configurationValue wins whenever
            // isWysiwyg is true; for reference types a null falls back to the template.
            if (isWysiwyg && configurationValue != null)
            {
                return configurationValue;
            }

            // Without WYSIWYG the template value is always used, even when a configuration value
            // is set.
            return templateValue;
        }
    }
}
