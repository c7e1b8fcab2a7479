/*
 * True when every bit of flag is set in thisValue, so a zero flag always matches.
 */
namespace BriteMex.Plugin.Rem
{
    public static class ShowModeHelper
    {
        public static bool Is(this ShowMode thisValue, ShowMode flag)
        {
            return (thisValue & flag) == flag;
        }
    }
}
