namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using NorsaVel.GraphLibrary.Layers.Series;

    /// <summary>
    /// A speech audiogram point (or its text label) at a graph position, paired with the symbol object drawn there.
    /// </summary>
    public class SpeechAudiogramSymbol : ISymbol
    {
        public double X { get; }
        public double Y { get; }
        public object Symbol { get; }

        public SpeechAudiogramSymbol(double x, double y, object symbol)
        {
            X = x;
            Y = y;
            Symbol = symbol;
        }
    }
}
