/*
 * Maps an ear to the default brush used to draw it.
 */
using System.Windows.Media;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation
{
    internal static class Extension
    {
        public static Brush ToEarDefaultColor(this Ears ear)
        {
            // Both and BothSameTransducer share black, while Unspecified and any unlisted value
            // fall back to Transparent and draw nothing visible.
            switch (ear)
            {
                case Ears.Both:
                    return Brushes.Black;
                case Ears.Left:
                    return Brushes.Blue;
                case Ears.Right:
                    return Brushes.Red;
                case Ears.BothSameTransducer:
                    return Brushes.Black;
                case Ears.Unspecified:
                default:
                    return Brushes.Transparent;
            }
        }
    }
}
