#region Using directives

using System.Linq;
using BriteMex.Utility;

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Provides a type converter to convert Per Second strings to and from the text
    /// that is visible in the control.
    /// The actual value returned is converted to integer, so only rounded-off values
    /// should be used.
    /// </summary>
    public class PerSecondConverter : UnitTypeConverter
    {
        /// <summary>
        /// Constructor for the PerSecondConverter class.
        /// </summary>
        public PerSecondConverter()
            : base(StringResource.strPerSecond)
        {
        }
    }
}
