/*
 * Draws one gold, black-outlined circle at StimulusPoint, given in data coordinates, or nothing
 * when StimulusPoint is null. The circle's size is in pixels, 11 by default, and does not change
 * with the axis scale.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class WpfAudiogramWithDotStimulusShape : WpfShape
    {
        private readonly WpfXYTransformer transformer;
        private Point? stimulusPoint = null;
        private double symbolSizePx = 11;

        public WpfAudiogramWithDotStimulusShape(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
        }

        public double SymbolSizePx
        {
            get { return symbolSizePx; }
            set { symbolSizePx = value; }
        }

        public Point? StimulusPoint
        {
            get { return stimulusPoint; }
            set { stimulusPoint = value; }
        }


        public override void Render(Canvas canvas)
        {
            if (!StimulusPoint.HasValue)
            {
                return;
            }

            var size = this.symbolSizePx;
            var circle = new Ellipse();
            circle.Stroke = Brushes.Black;
            circle.StrokeThickness = 2;
            circle.Fill = Brushes.Gold;
            circle.Height = size;
            circle.Width = size;
            canvas.Children.Add(circle);

            // Canvas.SetLeft and SetTop place the top-left corner, so half the size is subtracted
            // to centre the circle. An 11 px circle at canvas x 100 gets a left of 94.5.
            double x = transformer.P1_2Canvas(StimulusPoint.Value.X) - (size / 2);
            double y = transformer.P2_2Canvas(StimulusPoint.Value.Y) - (size / 2);

            Canvas.SetLeft(circle, x);
            Canvas.SetTop(circle, y);
        }

    }
}
