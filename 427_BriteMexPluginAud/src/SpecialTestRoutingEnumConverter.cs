/*
 * An Enumx converter that hides RoutingSelection.Left_and_Right and leaves the other routing
 * values visible.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class SpecialTestRoutingEnumConverter : EnumTypeConverter
    {
        private SpecialTestRoutingEnumConverter()
            : base(typeof(Enumx))
        {
            this.Hide(RoutingSelection.Left_and_Right);
        }
    }
}
