using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Interaction logic for SymbolDpNo1.xaml
    /// </summary>
    public partial class SymbolDpNo1 : SymbolBase
    {
        /// <summary>
        /// Constructs the SymbolDpNo1 which is the no symbol for the dp graph. 
        /// This symbol is used to indicate that something did not work. (f.i. no valid spl calibration)
        /// </summary>
        public SymbolDpNo1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the specific DpNo1 Xaml Geometry
        /// </summary>
        protected override Geometry SymbolGeometry { get { return null; } }

        /// <summary>
        /// Gets the size of the DpNo1 Xaml Geometry
        /// </summary>
        protected override Size SymbolBaseSize { get { return new Size(this.canvas.ActualWidth, this.canvas.ActualHeight); } }
        
        /// This symbol has no stroke.
        protected override double ActualStrokeThickness { get { return 0; } }

        /// <summary>
        /// Get a Geometry for the encirclement of this symbol at given position
        /// </summary>
        /// <param name="position">The target position where the symbol should be</param>
        /// <param name="spacing">The minimun distance the encirclement of this symbol should hold</param>
        /// <returns>The Encirlement of this symbol, or new RectangleGeometry when SymbolBaseSize == empty rectangle.</returns>
        public override Geometry GetEncirclement(Point position, double spacing)
        {
            // An unmeasured canvas has zero size, and the factors would divide by zero, so an
            // empty geometry is returned.
            if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0) return new RectangleGeometry();

            // These are neutral shifts and slopes, so the transforms depend only on the scale
            // factors.
            double posX = 0, posY = 0, slopeX = 1, slopeY = 1; // shifts and slopes for figure

            double addSize = 2;                                         // add circle size
            // The highlight adds width only to the right-side points.
            if (this.Highlighted == false) addSize = 0;
            double baseX = 0;                                           // no shift
            double baseY = 0;
            
            // These ratios map native canvas units to the rendered size. For example, native 17
            // shown at 34 gives factorY 2.
            double factorX = this.ActualWidth / this.SymbolBaseSize.Width;        // calc x sclaing between actual size and native size
            double factorY = this.ActualHeight / this.SymbolBaseSize.Height;      // calc y sclaing between actual size and native size

            // Spacing is expressed in native units via the mean scale. For example, spacing 2 at
            // scale 2 gives an offset of 1.
            double offset = spacing / ((factorX + factorY) / 2) + this.ActualStrokeThickness;   // add a little spacing and stroketickness

            // the polylines are made anticlockwise starting left top (begin and end point are the same)
            Point pStart = new Point(3 - offset + baseX, 0 - offset + baseY);
            Point p1 = new Point(3 - offset + baseX, 17 + offset + baseY);
            Point p2 = new Point(14 + offset + addSize + baseX, 17 + offset + baseY);
            Point p3 = new Point(14 + offset + addSize + baseX, 14 - offset + baseY);
            // The slanted top-right edge runs from p3 to p4, so the outline follows a cut corner
            // rather than a rectangle.
            Point p4 = new Point(10 + offset + addSize + baseX, -2 - offset + baseY);

            var returnGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = pStart;
            pathFigure.Segments.Add(new LineSegment() { Point = p1 });
            pathFigure.Segments.Add(new LineSegment() { Point = p2 });
            pathFigure.Segments.Add(new LineSegment() { Point = p3 });
            pathFigure.Segments.Add(new LineSegment() { Point = p4 });
            pathFigure.Segments.Add(new LineSegment() { Point = pStart });
            returnGeometry.Figures.Add(pathFigure);

            var transformGroup = new TransformGroup();

            //Transform 1 - scaling
            Transform mytransform = new ScaleTransform(factorX * slopeX, factorY * slopeY);
            transformGroup.Children.Add(mytransform);

            //Transform 2 - translate
            mytransform = new TranslateTransform(position.X - this.ActualWidth * slopeX / 2 + posX * factorX, position.Y - this.ActualHeight * slopeY / 2 + posY * factorY);
            transformGroup.Children.Add(mytransform);

            returnGeometry.Transform = transformGroup;

            return returnGeometry;
        }
    }
}
