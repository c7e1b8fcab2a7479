/*
 * Formats doubles with exactly three decimals in the current culture, e.g. 2.5 becomes 2.500.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class ThreeDecimalDisplay : IDisplayDoubleStrategy
    {
        public string DoubleToString( double d )
        {
            return d.ToString( "F3" );
        }
    }
}
