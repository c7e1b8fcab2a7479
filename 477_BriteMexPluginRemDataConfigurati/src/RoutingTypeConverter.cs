/*
 * Property-grid converter for Routing values. It hides none, so every routing can be chosen.
 */
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class RoutingTypeConverter : LocalEnumTypeConverter
    {
        public RoutingTypeConverter()
        {
        }
    }
}
