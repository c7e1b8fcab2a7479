using NorsaVel.BinarySerializer;
using BriteMex;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Implements the type converter for elements of the EnvironmentCompensationLevels enum.
    /// </summary>
    public class EnvironmentCompensationLevelsConverter : EnumTypeConverter
    {
        /// <summary>
        /// Constructor</summary>

        public EnvironmentCompensationLevelsConverter()
            : base(typeof(OdsResourceManager))
        {
        }
    }
}
