/*
 * Enum converter for TeSeBand passing only its Unknown member to Hide.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class TeSeBandTypeConverter : LocalEnumTypeConverter
    {
        public TeSeBandTypeConverter()
        {
            Hide(TeSeBand.Unknown);
        }
    }
}
