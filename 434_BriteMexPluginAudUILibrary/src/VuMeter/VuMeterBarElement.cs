/*
 * Draws the meter bar as two DrawingVisual children: green from the left edge to the level-0 mark,
 * and red from there to the level-3 mark. Render rebuilds both on a size change, and Scale moves
 * or clips them to show the current Level without redrawing. ToPercentageScale maps a level to a
 * fraction of the width by converting it to amplitude, 10^(level/20), and normalising between the
 * amplitudes of -20 and 3. As a result, -20 gives 0 and 3 gives 1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary.VuMeter
{
    public class VuMeterBarElement : FrameworkElement
    {
        /// <summary>
        /// 10^0.15 is the amplitude of Maximum (3/20 = 0.15), and 10^-1 is the amplitude of Minimum
        /// (-20/20 = -1).
        /// </summary>
        private static readonly double MaxPercentage = Math.Pow(10, 0.15);
        private static readonly double MinPercentage = Math.Pow(10, -1);

        private const double Maximum = 3;
        private const double Minimum = -20;

        /// <summary>
        /// Holds the green and red visuals. VisualChildrenCount and GetVisualChild expose them to
        /// WPF so they are rendered.
        /// </summary>
        private readonly VisualCollection _children;
        public VuMeterBarElement()
        {
            _children = new VisualCollection(this);
        }

        /// <summary>
        /// The bar starts at Minimum, which shows it empty.
        /// </summary>
        private double _level = Minimum;
        internal double Level
        {
            get { return _level; }
            set
            {
                _level= value;
                // Every assignment rescales at once. Before the first render, Scale returns early
                // because no visuals exist yet.
                Scale();
            }
        }
        internal void SetLevel(double? nullableLevel)
        {
            Level = nullableLevel ?? Minimum;
        }
        internal double ScaleWidth
        {
            get { return ActualWidth; }
        }
     
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Render must come first, because Scale reads children 0 and 1, which Render creates.
            Render();
            Scale();
            base.OnRenderSizeChanged(sizeInfo);
        }

        protected override int VisualChildrenCount
        {
            get { return _children.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return _children[index];
        }

        private void Render()
        {
            double offSet0 = Math.Truncate(ToPercentageScale(0)*ScaleWidth);
            double offSet3 = Math.Truncate(ToPercentageScale(3)*ScaleWidth);

            _children.Clear();

            Rect container = new Rect(0, 0, ActualWidth,ActualHeight);
            // Clipping to the element's bounds hides whatever the shifted visuals push outside the
            // bar.
            Clip = new RectangleGeometry(container);

            Rect rect = new Rect(0, 0, offSet0,ActualHeight);
            Brush brush = Brushes.LawnGreen;
            DrawingVisual dv = new DrawingVisual();
            _children.Add(dv);
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawRectangle(brush, null, rect);
            }

            Rect rect1 = new Rect(offSet0, 0, offSet3 - offSet0,ActualHeight);
            dv = new DrawingVisual();
            _children.Add(dv);
            brush = Brushes.Red;
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawRectangle(brush, null, rect1);
            }
        }

        private void Scale()
        {
            if(_children.Count == 0) { return; }

            double offSet0 = Math.Truncate(ToPercentageScale(0)*ScaleWidth);
            double offSet = Math.Truncate(ToPercentageScale(Level)*ScaleWidth);

            var greenDrawing = (DrawingVisual)_children[0];
            var redDrawing = (DrawingVisual)_children[1];

            // At or below 0, the green bar is moved left by offSet - offSet0 so its right edge
            // lands on the level, and red is pushed past the right edge. For example, at width 200
            // and level -10 the level offset is 32, so green shifts by 32 - 137 = -105.
            if (Level <= 0)
            {
                // Update the translation offset for the green and red drawings to set the corresponding level.
                double newXOffset = offSet - offSet0;
                greenDrawing.Offset = new Vector(newXOffset, greenDrawing.Offset.Y);
                redDrawing.Offset = new Vector(ActualWidth, greenDrawing.Offset.Y);
            }
            else
            {
                // Above 0, green is shown in full and red is clipped to the span from the 0 mark
                // to the level's offset.
                double widthtoClip = offSet - offSet0;
                greenDrawing.Offset = new Vector(0, greenDrawing.Offset.Y);
                redDrawing.Offset = new Vector(0, greenDrawing.Offset.Y);
                redDrawing.Clip = new RectangleGeometry(
                    new Rect(offSet0, 0, widthtoClip, ActualHeight));
            }
        }

        internal static double ToPercentageScale(double level)
        {
            // Only the top is clamped. Levels below -20 give a negative fraction; for example, -40
            // gives (0.01 - 0.1) / 1.3125, about -0.069.
            level = level > Maximum ? Maximum : level;
            return (float)((Math.Pow(10, level / 20) - MinPercentage) / (MaxPercentage - MinPercentage));
        }
    }
}
