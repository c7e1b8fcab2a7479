using NorsaVel.GraphLibrary;
using System.Windows;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// Describes a vertical bar spanning the full height
    /// of the graph at a given x-value
    /// </summary>
    public abstract class TppLineShape : VerticalMarkerShape
    {
        protected override void ResetPoints()
        {
            var tpp = XConverter.ConvertToView(Value);

            ScreenP1 = new Point(tpp, 0);
            // The line runs from the top of the view, at y 0, down to the full view height of the
            // y converter.
            ScreenP2 = new Point(tpp,YConverter.ViewRange);
        }

        /// <summary>
        /// Converts an x value with the same converter the line uses, so callers can position items
        /// to match the line.
        /// </summary>
        public double MarkerShapeConvertToView(double value)
        {
            return XConverter.ConvertToView(value);
        }

    }

    public sealed class TppRightLineShape:TppLineShape
    {}

    public sealed class TppLeftLineShape : TppLineShape
    { }
}
