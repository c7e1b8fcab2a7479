/*
 * Declares six converters for the binary serializer, each a subclass of its enum type converter.
 * None adds any behaviour: each constructor only hands the base class the Enums type, so every
 * conversion comes from the base class and from how it uses that type.
 */
namespace BriteMex.Plugin.Shared.Vsm.Types
{
    /// <summary>
    /// GraphType converter class
    /// </summary>
    public class GraphTypeConverter : NorsaVel.BinarySerializer.EnumTypeConverter
    {
        /// <summary>
        /// Each converter below repeats this pattern and passes the same Enums type to the base.
        /// </summary>
        public GraphTypeConverter() : base(typeof(Enums))
        {
        }
    }

    public class ViewModeConverter : NorsaVel.BinarySerializer.EnumTypeConverter
    {
        public ViewModeConverter() : base(typeof(Enums))
        {
        }
    }

    public class BinauralModeConverter : NorsaVel.BinarySerializer.EnumTypeConverter
    {
        public BinauralModeConverter() : base(typeof(Enums))
        {
        }
    }

    public class FftPresentationModeConverter : NorsaVel.BinarySerializer.EnumTypeConverter
    {
        public FftPresentationModeConverter() : base(typeof(Enums))
        {
        }
    }

    public class FftResolutionConverter : NorsaVel.BinarySerializer.EnumTypeConverter
    {
        public FftResolutionConverter() : base(typeof(Enums))
        {
        }
    }

    public class MeasurementSubTypeConverter : NorsaVel.BinarySerializer.EnumTypeConverter
    {
        public MeasurementSubTypeConverter() : base(typeof(Enums))
        {
        }
    }
}
