namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using NorsaVel.GraphLibrary.Layers.Series;

    /// <summary>
    /// A point of a normative speech curve or of its score scale, paired with the label (if any) drawn there.
    /// </summary>
    public class NormativeSymbol : ISymbol
    {
        public double X { get; }
        public double Y { get; }
        public object Symbol { get; }

        public NormativeSymbol(double x, double y, object symbol)
        {
            X = x;
            Y = y;
            Symbol = symbol;
        }
    }
}
