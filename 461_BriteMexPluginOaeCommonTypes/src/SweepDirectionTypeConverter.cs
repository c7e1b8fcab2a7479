/*
 * Enum converter for SweepDirection that passes its Unknown member to Hide.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class SweepDirectionTypeConverter : LocalEnumTypeConverter
    {
        public SweepDirectionTypeConverter()
        {
            Hide(SweepDirection.Unknown);
        }
    }
}
