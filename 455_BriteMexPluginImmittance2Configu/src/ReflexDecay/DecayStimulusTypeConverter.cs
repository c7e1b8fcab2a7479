namespace BriteMex.Plugin.Immittance2.Configuration.ReflexDecay
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using BriteMex.Plugin.Immittance2.Configuration.Converters;

    /// <summary>
    /// an enumeration type converter of ReflexSignalType that will limit the reflex signal types to only 500Hz and 1000Hz.
    /// </summary>
    internal class DecayStimulusTypeConverter : LocalEnumTypeConverter
    {
        /// <summary>
        /// Constructor, initialize the valid values.
        /// </summary>
        public DecayStimulusTypeConverter()
        {
            // The list is built in the constructor, so GetStandardValues never sees a null list.
            this.InitializeValidValues();
        }

        #region private fields
        List<ReflexSignalType> _validValues;
        #endregion

        /// <summary>
        /// initialize valid values.
        /// </summary>
        public void InitializeValidValues()
        {
            // Only 500 Hz and 1 kHz are offered in the grid. Any other ReflexSignalType value is
            // left out of the dropdown even though the enum allows it.
            _validValues = new List<ReflexSignalType>()
            {
                ReflexSignalType.Freq500Hz,
                ReflexSignalType.Freq1kHz,
            };
        }

        /// <summary>
        /// Gets a value indicating whether this object supports a standard set of values that can be picked from a list, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid show a dropdown of the values from GetStandardValues.
            return true;
        }

        /// <summary>
        /// Returns a collection of standard values for the data type this type converter is designed for when provided with a format context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // This builds a new collection on each call. It wraps the list, and its order is the
            // order the values show in the dropdown.
            return new StandardValuesCollection(_validValues);
        }
    }
}
