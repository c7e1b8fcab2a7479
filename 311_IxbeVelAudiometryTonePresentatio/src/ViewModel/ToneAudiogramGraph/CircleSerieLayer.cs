using NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// A layer of circles (ICircle symbols), placed like scatter symbols; each point's symbol is
    /// the circle itself, so the view draws it with its own diameter and fill.
    /// </summary>
    public class CircleSerieLayer : ScatterShape
    {
    }
}
