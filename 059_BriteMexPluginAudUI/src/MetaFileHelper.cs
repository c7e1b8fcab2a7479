using System.Windows.Controls;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Helpers for symbols played back from metafiles into WPF canvases.
    /// </summary>
    public static class MetaFileHelper
    {
        /// <summary>
        /// Fills the canvas of a symbol with the background colour of its point state (the
        /// background callback of EMF2Xaml.Interpret).
        /// </summary>
        public static Canvas AddBackgroundToCanvas(Canvas canvas, Color backgroundColor)
        {
            canvas.Background = new SolidColorBrush(backgroundColor);
            return canvas;
        }
    }
}
