/*
 * Enum converter for DpType that passes Dp3 through Dp6 to Hide, leaving Dp1 and Dp2 unhidden.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class DpTypeConverter : LocalEnumTypeConverter
    {
        public DpTypeConverter()
        {
            Hide(DpType.Dp3);
            Hide(DpType.Dp4);
            Hide(DpType.Dp5);
            Hide(DpType.Dp6);
        }
    }
}
