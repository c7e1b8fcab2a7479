using System.Windows.Media;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// Colour and dash pattern of one audiogram curve; a null DashArray draws a solid line.
    /// </summary>
    public class CurveStyle
    {
        public Brush Brush { get; set; }
        public DoubleCollection DashArray { get; set; }

        public CurveStyle(Brush brush, DoubleCollection dashArray)
        {
            Brush = brush;
            DashArray = dashArray;
        }
    }
}
