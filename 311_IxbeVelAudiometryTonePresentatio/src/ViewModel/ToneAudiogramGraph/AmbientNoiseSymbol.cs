using System.Windows.Media;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// The circle marking a tone point's ambient noise state, coloured by its evaluation.
    /// </summary>
    public class AmbientNoiseSymbol : ICircle
    {
        public double X { get; }
        public double Y { get; }
        public double Diameter { get; }
        public Brush Fill { get; }
        public object Symbol { get { return this; } }

        public AmbientNoiseSymbol(double frequency, double level, double diameter, Brush fill)
        {
            X = frequency;
            Y = level;
            Diameter = diameter;
            Fill = fill;
        }
    }
}
