using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// A symbol or picture on the audiogram at a frequency (X) and level (Y); the offsets (in axis units) move it
    /// aside from a symbol that already stands there.
    /// </summary>
    public class ToneAudiogramSymbol : ISymbolExtended
    {
        public double X { get; }
        public double Y { get; }
        public object Symbol { get; }
        public double Size { get; }
        public double HorOffSet { get; }
        public double VerOffSet { get; }

        public ToneAudiogramSymbol(double x, double y, object symbol, double size, double horOffSet = 0, double verOffSet = 0)
        {
            X = x;
            Y = y;
            Symbol = symbol;
            Size = size;
            HorOffSet = horOffSet;
            VerOffSet = verOffSet;
        }
    }
}
