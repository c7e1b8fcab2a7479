using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Interaction logic for SymbolDpNo3.xaml
    /// </summary>
    public partial class SymbolDpNo3 : SymbolBase
    {
        /// <summary>
        /// Constructs the SymbolDpNo3 which is the no symbol for the dp graph. 
        /// This symbol is used to indicate that something did not work. (f.i. no valid spl calibration)
        /// </summary>
        public SymbolDpNo3()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the specific DpNo3 Xaml Geometry
        /// </summary>
        protected override Geometry SymbolGeometry { get { return null; } }

        /// <summary>
        /// Gets the size of the DpNo3 Xaml Geometry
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
            // A canvas that has not been laid out yet has zero size, and the scale factors below
            // would then divide by zero, so an empty geometry is returned instead.
            if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0) return new RectangleGeometry();

            // These are left at neutral values: zero shift and unit slope, so the scale and
            // translate transforms below use only the size factors.
            double posX = 0, posY = 0, slopeX = 1, slopeY = 1; // shifts and slopes for figure

            double addSize = 2;                                         // add circle size
            // The outline is widened to the right only when highlighted; otherwise it hugs the
            // symbol.
            if (this.Highlighted == false) addSize = 0;
            double baseX = 0;                                           // no shift
            double baseY = 0;

            // These ratios map the native canvas units into the actual rendered size. For example,
            // a canvas 18 wide shown at 36 gives factorX 2.
            double factorX = this.ActualWidth / this.SymbolBaseSize.Width;        // calc x sclaing between actual size and native size
            double factorY = this.ActualHeight / this.SymbolBaseSize.Height;      // calc y sclaing between actual size and native size

            // Spacing is given in screen units, so it is divided by the mean scale to express it
            // in native units before the points are built. For example, spacing 4 at scale 2 gives
            // an offset of 2.
            double offset = spacing / ((factorX + factorY) / 2) + this.ActualStrokeThickness;   // add a little spacing and stroketickness

            // the polylines are made anticlockwise starting left top (begin and end point are the same)
            Point pStart = new Point(3 - offset + baseX, 1 - offset + baseY);
            // The points are in native canvas coordinates, and the offset pushes each one outward
            // from the symbol.
            Point p1 = new Point(2 - offset + baseX, 17 + offset + baseY);
            Point p2 = new Point(7 + baseX, 18 + offset + baseY);
            // Only the right-hand points take addSize, so highlighting grows the outline toward
            // the right.
            Point p3 = new Point(14 + offset + addSize + baseX, 17 + offset + baseY);
            Point p4 = new Point(13 + offset + addSize + baseX, 1 - offset + baseY);
            // The top middle point takes the offset only in y, which keeps the outline peaked over
            // the symbol.
            Point p5 = new Point(8 + baseX, 0 - offset + baseY);

            var returnGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = pStart;
            pathFigure.Segments.Add(new LineSegment() { Point = p1 });
            pathFigure.Segments.Add(new LineSegment() { Point = p2 });
            pathFigure.Segments.Add(new LineSegment() { Point = p3 });
            pathFigure.Segments.Add(new LineSegment() { Point = p4 });
            pathFigure.Segments.Add(new LineSegment() { Point = p5 });
            // The figure returns to pStart to close the outline.
            pathFigure.Segments.Add(new LineSegment() { Point = pStart });
            returnGeometry.Figures.Add(pathFigure);

            var transformGroup = new TransformGroup();

            //Transform 1 - scaling
            Transform mytransform = new ScaleTransform(factorX * slopeX, factorY * slopeY);
            // The scale is added before the translate, so the translate works in screen units.
            // Reversing the order would scale the position as well.
            transformGroup.Children.Add(mytransform);

            //Transform 2 - translate
            mytransform = new TranslateTransform(position.X - this.ActualWidth * slopeX / 2 + posX * factorX, position.Y - this.ActualHeight * slopeY / 2 + posY * factorY);
            transformGroup.Children.Add(mytransform);

            returnGeometry.Transform = transformGroup;

            return returnGeometry;
        }
    }
}
