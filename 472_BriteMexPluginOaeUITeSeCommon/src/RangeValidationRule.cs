using System;

using System.Globalization;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// Special Validation Rule which also checks against Uppper and Lower limits (for the selected band categories)
    /// </summary>
    public class RangeValidationRule : ValidationRule
    {
        private int min;
        private int max;

        /// <summary>
        /// Upper limit
        /// </summary>
        public int Max
        {
            get { return max; }
            set { this.max = value; }
        }

        /// <summary>
        /// Lower Limit
        /// </summary>
        public int Min
        {
            get { return min; }
            set { this.min = value; }
        }

        /// <summary>
        /// Validation funtion
        /// </summary>
        /// <param name="value">Content of the entry fieldk</param>
        /// <param name="cultureInfo">Culture info</param>
        /// <returns>ValidationResult -1 invalid ; 0 valid </returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = new ValidationResult(true, null);

            int _value;
            // Text that does not parse as Int32 fails, including empty text, decimals and values
            // beyond the int range such as 3000000000.
            if (Int32.TryParse((string)value, out _value))
            {
                // Both bounds are inclusive: with Min 0 and Max 50, 0 and 50 pass and 51 fails.
                if ((_value < Min) || (_value > Max))
                {
                    result = new ValidationResult(false, String.Format("Entered value out of range. Has to be in the range {0} to {1}.", Min, Max));
                }
            }
            else
            {
                result = new ValidationResult(false, String.Format("Please enter a value in the range {0} to {1}.", Min, Max));
            }

            return result;
        }
    }
}
