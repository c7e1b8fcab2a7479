/*
 * Enum converter for TemporalViewMode that passes its Unknown member to Hide.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class TemporalViewModeTypeConverter : LocalEnumTypeConverter
    {
        public TemporalViewModeTypeConverter()
        {
            Hide(TemporalViewMode.Unknown);
        }
    }
}
