using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Interaction logic for SymbolDpNo2.xaml
    /// </summary>
    public partial class SymbolDpNo2 : SymbolBase
    {
        /// <summary>
        /// Constructs the SymbolDpNo2 which is the no symbol for the dp graph. 
        /// This symbol is used to indicate that something did not work. (f.i. no valid spl calibration)
        /// </summary>
        public SymbolDpNo2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the specific DpNo2 Xaml Geometry
        /// </summary>
        protected override Geometry SymbolGeometry { get { return null; } }

        /// <summary>
        /// Gets the size of the DpNo2 Xaml Geometry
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
            // This guards against dividing by zero while the canvas is still unmeasured. In that
            // case an empty geometry is returned.
            if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0) return new RectangleGeometry();

            // These are neutral values, so the transforms use only the size factors.
            double posX = 0, posY = 0, slopeX = 1, slopeY = 1;          // shifts and slopes for figure

            double addSize = 2;                                         // add circle size
            // The extra width of the highlight is applied only on the right side of the outline.
            if (this.Highlighted == false) addSize = 0;
            double baseX = 0;                                           // no shift
            double baseY = 0;

            // Native-to-actual scale factors. For example, a native height of 15 shown at 30 gives
            // factorY 2.
            double factorX = this.ActualWidth / this.SymbolBaseSize.Width;        // calc x sclaing between actual size and native size
            double factorY = this.ActualHeight / this.SymbolBaseSize.Height;      // calc y sclaing between actual size and native size

            // The spacing is converted from screen units to native units using the mean scale. For
            // example, spacing 3 at scale 1.5 gives an offset of 2.
            double offset = spacing / ((factorX + factorY) / 2) + this.ActualStrokeThickness;   // add a little spacing and stroketickness

            // the polylines are made anticlockwise starting left top (begin and end point are the same)
            Point pStart = new Point(3 - offset + baseX, (-2) - offset + baseY);
            Point p1 = new Point(2 - offset + baseX, 15 + offset + baseY);
            Point p2 = new Point(13 + offset + addSize + baseX, 15 + offset + baseY);
            Point p3 = new Point(13 + offset + addSize + baseX, (-2) - offset + baseY);
            // The top apex is one unit higher than the corners and is pushed only upward by the
            // offset.
            Point p5 = new Point(8 + baseX, (-3) - offset + baseY);

            var returnGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = pStart;
            pathFigure.Segments.Add(new LineSegment() { Point = p1 });
            pathFigure.Segments.Add(new LineSegment() { Point = p2 });
            pathFigure.Segments.Add(new LineSegment() { Point = p3 });
            pathFigure.Segments.Add(new LineSegment() { Point = p5 });
            // This segment closes the outline back at the start point.
            pathFigure.Segments.Add(new LineSegment() { Point = pStart });
            returnGeometry.Figures.Add(pathFigure);

            var transformGroup = new TransformGroup();

            //Transform 1 - scaling
            Transform mytransform = new ScaleTransform(factorX* slopeX, factorY * slopeY);
            // Scaling comes first so that the following translate is not scaled.
            transformGroup.Children.Add(mytransform);

            //Transform 2 - translate
            mytransform = new TranslateTransform(position.X - this.ActualWidth * slopeX / 2 + posX * factorX, position.Y - this.ActualHeight * slopeY / 2 + posY * factorY);
            transformGroup.Children.Add(mytransform);

            returnGeometry.Transform = transformGroup;

            return returnGeometry;
        }
    }
}
