/*
 * Enum converter for PointsPerOctave that passes its Unknown member to Hide.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class PointsPerOctaveTypeConverter : LocalEnumTypeConverter
    {
        public PointsPerOctaveTypeConverter()
        {
            Hide(PointsPerOctave.Unknown);
        }
    }
}
