using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// A corner of a line or area on the audiogram (speech banana, severity line) at a frequency
    /// (X) and hearing level (Y); it has no symbol of its own.
    /// </summary>
    public class HlPointSymbol : ISymbol
    {
        public double X { get; }
        public double Y { get; }
        public object Symbol { get { return null; } }

        public HlPointSymbol(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
