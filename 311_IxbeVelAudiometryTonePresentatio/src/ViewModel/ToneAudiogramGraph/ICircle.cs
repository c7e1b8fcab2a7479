using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// A filled circle on the audiogram, centred at X (frequency) and Y (level).
    /// </summary>
    public interface ICircle : ISymbol
    {
        double Diameter { get; }
        Brush Fill { get; }
    }
}
