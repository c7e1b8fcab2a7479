/*
 * Symbol control whose XAML provides a path, an ellipse and a canvas, all filled with one brush
 * from the constructor or from SymbolForeground changes. Instead of widening the symbol's geometry
 * as SymbolBase does, GetEncirclement draws a fixed rectangle in design coordinates. That
 * rectangle is pushed outward by spacing plus stroke thickness, then scaled and centred the same
 * way as in the base class. The design size comes from the canvas, so the encirclement is only
 * meaningful after layout.
 */
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    /// <summary>
    /// Interaction logic for SymbolNoisy.xaml
    /// </summary>
    public partial class SymbolNoisy : SymbolBase
    {
        public SymbolNoisy() : this(Brushes.Transparent) { }

        public SymbolNoisy(Brush symbolColor)
        {
            InitializeComponent();

            ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
            path.Fill = symbolColor;
            // The path and the ellipse get the same brush, so the whole symbol changes colour
            // together.
            Ellipse.Fill = symbolColor;
        }

        private static void SymbolColorChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SymbolNoisy symbol = d as SymbolNoisy;
            if (symbol != null)
            {
                symbol.ChangeColor(e.NewValue as Brush);
            }
        }

        public static readonly DependencyProperty SymbolForegroundProperty =
            DependencyProperty.Register("SymbolForeground", typeof(Brush), typeof(SymbolNoisy),
                new PropertyMetadata(new PropertyChangedCallback(SymbolColorChangedHandler)));


        public Brush SymbolForeground
        {
            get { return (Brush)GetValue(SymbolForegroundProperty); }
            set { SetValue(SymbolForegroundProperty, value); }
        }

        protected override Geometry SymbolGeometry
        {
            get { return path.Data; }
        }

        protected override Size SymbolBaseSize
        {
            get { return new Size(canvas.ActualWidth, canvas.ActualHeight); }
        }

        protected override double ActualStrokeThickness
        {
            get { return path.StrokeThickness; }
        }

        /// <summary>
        /// The override uses a hand-placed rectangle rather than the outline of path.Data.
        /// </summary>
        public override Geometry GetEncirclement(Point position, double spacing)
        {
            // Guards the scale divisions below, the same way as in the base class.
            if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0)
            {
                return new RectangleGeometry();
            }

            var _ = Highlighted;

            // Zoom 1 and offset 0 keep the base translation formula, which then reduces to
            // position minus half the actual size.
            var encirclementZoomWidth = 1;
            var encirclementZoomHeight = 1;

            var encirlementOffsetX = 0;
            var encirlementOffsetY = 0;


            //
            // Korrektur des Spacings - Der Abstand ist für die Symbole in der Legende allgemein definiert. Da die Symbole aber
            // individuelle Größen haben und entsprechend skaliert dargestellt werden, muß dieser Abstand umgerechnet werden.
            //
            var scaleWidth = ActualWidth / SymbolBaseSize.Width;
            // With a width scale of 0.1 and a height scale of 0.2, actualScale is 0.15, so a
            // spacing of 3 px becomes 20 design units.
            var scaleHeight = ActualHeight / SymbolBaseSize.Height;
            var actualScale = (scaleWidth + scaleHeight) / 2;

            var actualSpacing = spacing / actualScale;

            // The full stroke thickness and the spacing are both added to each side, unlike the
            // base class, which uses half the pen thickness.
            double encirclementStrokeThickness = actualSpacing + ActualStrokeThickness;

            //
            // Geometrie der Umkreisung
            //

            Point start = new Point(100 - encirclementStrokeThickness, -20 - encirclementStrokeThickness);
            // The corners span x 100 to 190 and y -20 to 320 in design units, each pushed outward
            // by the thickness t. With t = 10 the rectangle runs x 90 to 200 and y -30 to 330.
            Point end1 = new Point(100 - encirclementStrokeThickness, 320 + encirclementStrokeThickness);
            Point end2 = new Point(190 + encirclementStrokeThickness, 320 + encirclementStrokeThickness);
            Point end3 = new Point(190 + encirclementStrokeThickness, -20 - encirclementStrokeThickness);


            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = start;

            pathFigure.Segments.Add(new LineSegment { Point = end1 });
            pathFigure.Segments.Add(new LineSegment { Point = end2 });
            pathFigure.Segments.Add(new LineSegment { Point = end3 });

            // Closing the figure adds the edge from end3 back to start, so four points give all
            // four sides.
            pathFigure.IsClosed = true;
            pathGeometry.Figures.Add(pathFigure);

            var transformGroup = new TransformGroup();
            // The scale is applied first, which turns design units into screen units before the
            // translation.
            var scale = new ScaleTransform(scaleWidth * encirclementZoomWidth, scaleHeight * encirclementZoomHeight);
            transformGroup.Children.Add(scale);
            // Centres the rectangle on position, using the control's actual size as the rendered
            // extent.
            var translate = new TranslateTransform(position.X - this.ActualWidth * encirclementZoomWidth / 2 + encirlementOffsetX * scaleWidth,
                                                   position.Y - this.ActualHeight * encirclementZoomHeight / 2 + encirlementOffsetY * scaleHeight);
            transformGroup.Children.Add(translate);

            pathGeometry.Transform = transformGroup;

            return pathGeometry;
        }
    }
}
