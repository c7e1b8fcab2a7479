/*
 * Draws a crosshair made of one horizontal and one vertical WPF line, using the inherited
 * XConverter and YConverter to turn data values into view coordinates. SetGraphBounds has to run
 * first: it fixes the span of each line across the graph and stores the lower bounds. SetPosition
 * then moves only the coordinate that crosses each line, taking a point that is already in view
 * units. OnMouseLeave moves both lines back to 10 data units below the stored minimum.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Line = System.Windows.Shapes.Line;

namespace NorsaVel.GraphLibrary.Shape
{
    public class CrossLinesShape : Shape
    {
        public Line HorizontalCrossLine { get => GetValue<Line>(nameof(HorizontalCrossLine)); private set => SetValue(nameof(HorizontalCrossLine), value); }
        public Line VerticalCrossLine { get => GetValue<Line>(nameof(VerticalCrossLine)); private set => SetValue(nameof(VerticalCrossLine), value); }

        /// <summary>
        /// These minimums are stored by SetGraphBounds and read by OnMouseLeave. They stay 0 until
        /// SetGraphBounds is called.
        /// </summary>
        private double _xMin;
        private double _yMin;

        public CrossLinesShape()
        {
            HorizontalCrossLine = new Line();
            VerticalCrossLine = new Line();
        }

        protected override void ResetPoints()
        {
            
        }

        public void SetFormatting(Brush lineColor, double lineThickness, DoubleCollection lineDashArray = null)
        {
            SetLineFormatting(VerticalCrossLine, lineColor, lineThickness, lineDashArray);
            
            SetLineFormatting(HorizontalCrossLine, lineColor, lineThickness, lineDashArray);
        }

        private void SetLineFormatting(Line currentLine, Brush lineColor, double lineThickness, DoubleCollection lineDashArray = null)
        {
            currentLine.Stroke = lineColor;
            currentLine.StrokeThickness = lineThickness;
            currentLine.StrokeDashArray = lineDashArray;
            // This freezes the same brush instance the caller passed in, so the caller's brush
            // becomes read-only too. A null lineColor fails here. A brush that cannot be frozen
            // makes Freeze throw.
            currentLine.Stroke.Freeze();
        }

        /// <summary>
        /// The point is in view coordinates and is not converted. X1/X2 of the horizontal line and
        /// Y1/Y2 of the vertical line keep the extents set by SetGraphBounds.
        /// </summary>
        public void SetPosition(Point point)
        {
            HorizontalCrossLine.Y1 = point.Y;
            HorizontalCrossLine.Y2 = point.Y;
            
            VerticalCrossLine.X1 = point.X;
            VerticalCrossLine.X2 = point.X;
        }

        public void OnMouseLeave()
        {
            // Example: with yMin = 0 the horizontal line goes to the view position of data y =
            // -10, below the lower bound stored by SetGraphBounds.
            HorizontalCrossLine.Y1 = YConverter.ConvertToView(_yMin - 10);
            HorizontalCrossLine.Y2 = YConverter.ConvertToView(_yMin - 10);
            
            VerticalCrossLine.X1 = XConverter.ConvertToView(_xMin - 10);
            VerticalCrossLine.X2 = XConverter.ConvertToView(_xMin - 10);
        }

        /// <summary>
        /// Only the minimums are kept for OnMouseLeave. xMax and yMax set the line extents once and
        /// are not stored.
        /// </summary>
        public void SetGraphBounds(double xMin, double xMax, double yMin, double yMax)
        {
            _xMin = xMin;
            _yMin = yMin;

            HorizontalCrossLine.X1 = XConverter.ConvertToView(xMin);
            HorizontalCrossLine.X2 = XConverter.ConvertToView(xMax);
            HorizontalCrossLine.Y1 = YConverter.ConvertToView(yMin-10);
            HorizontalCrossLine.Y2 = YConverter.ConvertToView(yMin-10);
            
            VerticalCrossLine.X1 = XConverter.ConvertToView(xMin-10);
            VerticalCrossLine.X2 = XConverter.ConvertToView(xMin-10);
            VerticalCrossLine.Y1 = YConverter.ConvertToView(yMin);
            VerticalCrossLine.Y2 = YConverter.ConvertToView(yMax);
        }
    }
}
