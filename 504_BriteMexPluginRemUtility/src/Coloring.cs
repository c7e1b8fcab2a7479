using System.Drawing;

namespace BriteMex.Plugin.Rem.Utility
{
    public static class Coloring
    {
        public static Color GetBlackOrWhite(Color color)
        {
            float brightness = color.GetBrightness();

            // The specified colors are
            //-- Default colors for all spreadsheets when program starts
            //   Odd Rows:  xFFC0C0C0  ( 50% )
            //   EvenRows:  xFFDCDCDC  ( 25% )
            // -- This seems plausible.  50 % black text seems reasonable on 25% and 50% gray background
            return (brightness < 0.505f) ? Color.White : Color.Black;
        }
    }
}
