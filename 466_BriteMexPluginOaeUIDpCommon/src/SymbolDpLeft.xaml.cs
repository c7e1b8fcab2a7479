using System.Windows;
using System.Windows.Media;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Interaction logic for SymbolDpLeft.xaml
    /// </summary>
    public partial class SymbolDpLeft : SymbolBase
    {
        /// <summary>
        /// Constructs the SymbolDpLeft which is the left marker symbol for the dp graph. 
        /// This symbol is used to indicate to the description of the complete constellation.
        /// </summary>
        public SymbolDpLeft()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the Left Path's Xaml Geometry
        /// </summary>
        protected override Geometry SymbolGeometry { get { return this.path.Data; } }
        /// <summary>
        /// Gets the size of the Left Path's Xaml Geometry
        /// </summary>
        protected override Size SymbolBaseSize { get { return new Size(this.canvas.ActualWidth, this.canvas.ActualHeight); } }
        /// This symbol has a stroke.
        protected override double ActualStrokeThickness { get { return this.path.StrokeThickness; } }

        /// <summary>
        /// Get a Geometry for the encirclement of this symbol at given position
        /// </summary>
        /// <param name="position">The target position where the symbol should be</param>
        /// <param name="spacing">The minimun distance the encirclement of this symbol should hold</param>
        /// <returns>The Encirlement of this symbol, or new RectangleGeometry when SymbolBaseSize == empty rectangle.</returns>
        public override Geometry GetEncirclement(Point position, double spacing)
        {
            // Before layout the canvas size is zero, and the factors would divide by zero, so an
            // empty geometry is returned.
            if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0) return new RectangleGeometry();

            // These are neutral slopes and shifts, so only the size factors affect the transforms.
            double slopeX = 1, slopeY = 1, posX = 0, posY = 0;    // slopes and shifts for figure
            double baseX = 0;                                     // origin of figure
            double baseY = 0;

            // Native-to-actual scale factors. With the native 300 by 300 figure shown at 15, each
            // factor is 0.05.
            double factorX = this.ActualWidth / this.SymbolBaseSize.Width;      // calc x sclaing between actual size and native size
            double factorY = this.ActualHeight / this.SymbolBaseSize.Height;    // calc y sclaing between actual size and native size

            // Spacing is converted to native units by dividing by the mean scale, and the stroke
            // thickness is added so the outline clears the stroke. For example, spacing 3 at scale
            // 0.05 gives 60 native units plus the stroke.
            double offset = spacing / ((factorX + factorY) / 2) + this.ActualStrokeThickness;   // add a little spacing and stroketickness

            // the polyline is made anticlockwise starting left top (begin and end point are the same)
            Point pStart = new Point(0 + baseX,   0 - offset + baseY);
            // The ratio points sit at the centre, 150 and 150, shifted by the offset toward one
            // side. This pinches each side inward toward the middle.
            Point pratio1 = new Point(150 + baseX, 150 - offset + baseY);
            Point p1 = new Point(300 + baseX, 0 - offset + baseY);
            Point p2 = new Point(300 + offset + baseX,   0 + baseY);
            Point pratio2 = new Point(150 + offset + baseX, 150 + baseY);
            Point p3 = new Point(300 + offset + baseX, 300 + baseY);
            Point p4 = new Point(300 + baseX, 300 + offset + baseY);
            Point pratio3 = new Point(150 + baseX, 150 + offset + baseY);
            Point p5 = new Point(0 + baseX, 300 + offset + baseY);
            Point p6 = new Point(0 - offset + baseX, 300 + baseY);
            Point pratio4 = new Point(150 - offset + baseX, 150 + baseY);
            // p7 closes the left side before the figure returns to pStart.
            Point p7 = new Point(0 - offset + baseX,   0 + baseY);

            var returnGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = pStart;
            pathFigure.Segments.Add(new LineSegment() { Point = pratio1 });
            pathFigure.Segments.Add(new LineSegment() { Point = p1 });
            pathFigure.Segments.Add(new LineSegment() { Point = p2 });
            pathFigure.Segments.Add(new LineSegment() { Point = pratio2 });
            pathFigure.Segments.Add(new LineSegment() { Point = p3 });
            pathFigure.Segments.Add(new LineSegment() { Point = p4 });
            pathFigure.Segments.Add(new LineSegment() { Point = pratio3 });
            pathFigure.Segments.Add(new LineSegment() { Point = p5 });
            pathFigure.Segments.Add(new LineSegment() { Point = p6 });
            pathFigure.Segments.Add(new LineSegment() { Point = pratio4 });
            pathFigure.Segments.Add(new LineSegment() { Point = p7 });
            // The figure is closed by returning to the start point.
            pathFigure.Segments.Add(new LineSegment() { Point = pStart });
            returnGeometry.Figures.Add(pathFigure);

            var transformGroup = new TransformGroup();

            //Transform 1 - scaling
            Transform mytransform = new ScaleTransform(factorX * slopeX, factorY * slopeY);
            transformGroup.Children.Add(mytransform);

            //Transform 2 - translate
            mytransform = new TranslateTransform(position.X - (this.ActualWidth * slopeX / 2) + (posX * factorX), position.Y - (this.ActualHeight * slopeY / 2) + (posY * factorY));
            transformGroup.Children.Add(mytransform);

            returnGeometry.Transform = transformGroup;

            return returnGeometry;
        }
    }
}
