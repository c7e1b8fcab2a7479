using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// A text written on the audiogram at a frequency (X) and level (Y): a masking level, a
    /// speech letter or a severity headline.
    /// </summary>
    public class TextSymbol : ISymbol
    {
        public double X { get; }
        public double Y { get; }
        public object Symbol { get; }

        public TextSymbol(double x, double y, object text)
        {
            X = x;
            Y = y;
            Symbol = text;
        }
    }
}
