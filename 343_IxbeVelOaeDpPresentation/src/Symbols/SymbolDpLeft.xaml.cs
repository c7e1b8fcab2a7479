/*
 * Code-behind for a path-in-canvas symbol, coloured through SymbolForeground or the constructor,
 * that also builds its own encirclement outline. GetEncirclement draws a twelve-point outline in a
 * fixed 0–300 design space, pushed outward by the spacing converted into design units. It then
 * scales the outline to the control's rendered size and shifts it so the control's centre lands on
 * the given position.
 */
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    /// <summary>
    /// Interaction logic for SymbolDpLeft.xaml
    /// </summary>
    public partial class SymbolDpLeft : SymbolBase, System.Windows.Markup.IComponentConnector
    {
        public static readonly DependencyProperty SymbolForegroundProperty =
            DependencyProperty.Register(
                "SymbolForeground",
                typeof(Brush),
                typeof(SymbolDpLeft),
                new PropertyMetadata(
                     new PropertyChangedCallback(SymbolColorChangedHandler)));

        public Brush SymbolForeground
        {
            get => (Brush)GetValue(SymbolForegroundProperty);
            set => SetValue(SymbolForegroundProperty, value);
        }

        protected override Geometry SymbolGeometry => this.path.Data;
        protected override Size SymbolBaseSize => new Size(this.canvas.ActualWidth, this.canvas.ActualHeight);
        protected override double ActualStrokeThickness => this.path.StrokeThickness;

        public SymbolDpLeft() : this(Brushes.Transparent)
        {
        }

        public SymbolDpLeft(Brush symbolColor)
        {
            InitializeComponent();
            // Runs after InitializeComponent because path is only assigned there.
            this.ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
            this.path.Stroke = symbolColor;
        }

        private static void SymbolColorChangedHandler(DependencyObject d,
                                  DependencyPropertyChangedEventArgs e)
        {
            var symbolDpLeft = d as SymbolDpLeft;
            if (symbolDpLeft != null)
            {
                symbolDpLeft.ChangeColor(e.NewValue as Brush);
            }
        }

        public override Geometry GetEncirclement(Point position, double spacing)
        {
            // A canvas not yet laid out has zero size, and dividing by it below would give
            // infinite scales, so an empty geometry is returned instead.
            if (this.SymbolBaseSize.Width == 0 ||
                this.SymbolBaseSize.Height == 0)
            {
                return new RectangleGeometry();
            }
            double xScaleFactor = 1;
            double yScaleFactor = 1;
            double xOffset = 0;
            double yOffset = 0;

            // Rendered size over canvas size: ActualWidth 60 over a 300-wide canvas gives xScale
            // 0.2.
            double xScale = this.ActualWidth / this.SymbolBaseSize.Width;
            double yScale = this.ActualHeight / this.SymbolBaseSize.Height;
            // Spacing arrives in rendered units, and dividing by the mean scale turns it into
            // design units before the stroke thickness is added. With both scales 0.2, spacing 4
            // and stroke 2, this gives 4 / 0.2 + 2 = 22.
            double actualSpacing = spacing / ((xScale + yScale) / 2) + this.ActualStrokeThickness;

            // Corners of the 0–300 square move out by actualSpacing, and each side dips toward the
            // centre (150,150), so the outline is notched on all four sides.
            var p1 = new Point(0 , 0 - actualSpacing);
            var p2 = new Point(150, 150 - actualSpacing);
            var p3 = new Point(300, 0 - actualSpacing);
            var p4 = new Point(300 + actualSpacing, 0);
            var p5 = new Point(150 + actualSpacing, 150);
            var p6 = new Point(300 + actualSpacing, 300);
            var p7 = new Point(300, 300 + actualSpacing);
            var p8 = new Point(150, 150 + actualSpacing);
            var p9 = new Point(0, 300 + actualSpacing);
            var p10 = new Point(0 - actualSpacing, 300);
            var p11 = new Point(150 - actualSpacing, 150);
            var p12 = new Point(0 - actualSpacing, 0);

            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = p1;

            pathFigure.Segments.Add(new LineSegment { Point = p2 });
            pathFigure.Segments.Add(new LineSegment { Point = p3 });
            pathFigure.Segments.Add(new LineSegment { Point = p4 });
            pathFigure.Segments.Add(new LineSegment { Point = p5 });
            pathFigure.Segments.Add(new LineSegment { Point = p6 });
            pathFigure.Segments.Add(new LineSegment { Point = p7 });
            pathFigure.Segments.Add(new LineSegment { Point = p8 });
            pathFigure.Segments.Add(new LineSegment { Point = p9 });
            pathFigure.Segments.Add(new LineSegment { Point = p10 });
            pathFigure.Segments.Add(new LineSegment { Point = p11 });
            pathFigure.Segments.Add(new LineSegment { Point = p12 });

            // The final segment returns to p1 so the outline ends where it started.
            pathFigure.Segments.Add(new LineSegment { Point = p1 });
            pathGeometry.Figures.Add(pathFigure);

            // Scale is added before translate, so the shift is applied in rendered units and is
            // not scaled itself.
            var tg = new TransformGroup();

            Transform scaleTransform = new ScaleTransform(xScale * xScaleFactor, yScale * yScaleFactor);
            tg.Children.Add(scaleTransform);

            // With position (100,100) and a 60×60 control, the shift is (70,70). Design point
            // (150,150), scaled by 0.2, becomes (30,30) and then lands on (100,100).
            Transform translateTransform = new TranslateTransform(position.X - (this.ActualWidth * xScaleFactor) / 2 + xOffset * xScale, position.Y - (this.ActualHeight * yScaleFactor) / 2 + yOffset * yScale);
            tg.Children.Add(translateTransform);

            pathGeometry.Transform = tg;
            return pathGeometry;
        }
    }
}
