
/*
 * Horizontal two-point curve at one level, running from 50 to 22000 along x.
 */
namespace BriteMex.Plugin.Aud.UI
{
    public class SeverityBound : BaseCurve
    {
        public SeverityBound()
        {
        }

        internal SeverityBound(int level)
        {
            List.Add(new Point(50, level));
            List.Add(new Point(22000, level));
        }
    }
}
