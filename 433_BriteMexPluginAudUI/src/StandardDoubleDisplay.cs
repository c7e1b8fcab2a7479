/*
 * Formats doubles with the invariant culture, so the decimal separator is always a period.
 */
using System.Globalization;

namespace BriteMex.Plugin.Aud.UI
{
    internal class StandardDoubleDisplay : IDisplayDoubleStrategy
    {
        public string DoubleToString( double d )
        {
            return d.ToString( CultureInfo.InvariantCulture );
        }
    }
}
