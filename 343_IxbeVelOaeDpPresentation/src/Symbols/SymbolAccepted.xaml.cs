/*
 * Renders a filled path inside a XAML-defined canvas and builds a six-cornered outline around it
 * at a given screen position. Assigning SymbolForeground runs SymbolColorChangedHandler, which
 * calls ChangeColor to set the path's Fill, and the constructors call ChangeColor directly with
 * their brush. GetEncirclement draws the outline in canvas units, pushes every corner out by a
 * margin there, and then scales and moves the shape onto the caller's position.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    public partial class SymbolAccepted
    {
        /// <summary>
        /// Registered with no default value, so it reads null until assigned; the constructor's
        /// brush is applied to the path only and is not stored here.
        /// </summary>
        public static readonly DependencyProperty SymbolForegroundProperty
                                        = DependencyProperty.Register
                                          ("SymbolForeground", typeof(Brush),
                                           typeof(SymbolAccepted),
                                           new PropertyMetadata(SymbolColorChangedHandler));

        public Brush SymbolForeground
        {
            get { return (Brush) GetValue(SymbolForegroundProperty); }
            set { SetValue(SymbolForegroundProperty, value); }
        }

        protected override Geometry SymbolGeometry
        {
            get { return  path.Data; }
        }

        protected override Size SymbolBaseSize
        {
            get
            {
                return new Size(canvas.ActualWidth, canvas.ActualHeight);
            }
        }

        protected override double ActualStrokeThickness
        {
            get { return path.StrokeThickness; }
        }

        public SymbolAccepted()
            : this(Brushes.Transparent)
        {
        }

        public SymbolAccepted(Brush symbolColor)
        {
            // Creates path and canvas from the XAML, which ChangeColor and the outline code rely
            // on.
            InitializeComponent();

            ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
            path.Fill = symbolColor;
        }

        private static void SymbolColorChangedHandler(DependencyObject d,
                                                         DependencyPropertyChangedEventArgs e)
        {
            var symbol = d as SymbolAccepted;
            if (symbol != null)
            {
                symbol.ChangeColor(e.NewValue as Brush);
            }
        }

        public override Geometry GetEncirclement(Point position, double spacing)
        {
            // ActualWidth and ActualHeight are 0 before layout, so returning an empty geometry
            // here avoids a division by zero below.
            if ((SymbolBaseSize.Width == 0.0) || (SymbolBaseSize.Height == 0.0))
            {
                return new RectangleGeometry();
            }

            const double sizeRatioX = 1.0;
            const double sizeRatioY = 1.0;

            const double positionOffsetX = 0.0;
            const double positionOffsetY = 0.0;

            double ratioX = (this.ActualWidth / SymbolBaseSize.Width);
            double ratioY = (this.ActualHeight / SymbolBaseSize.Height);

            // Divides spacing by the mean scale to express it in canvas units, then adds the
            // stroke. Example: a 340×340 canvas shown at 34×34 gives ratios of 0.1, so spacing 2
            // and stroke 3 yield a margin of 23.
            double margin = spacing / ((ratioX + ratioY) / 2.0) + ActualStrokeThickness;

            // Each coordinate gets +margin or -margin in the direction away from the symbol, so
            // all six corners move outward.
            Point point1 = new Point(320.0 + margin, -20.0 - margin);
            Point point2 = new Point(108.0 + margin, 320.0 + margin);

            Point point3 = new Point(95.0 - margin, 320.0 + margin);
            Point point4 = new Point(-20.0 - margin, 105.0 + margin);

            Point point5 = new Point(-20.0 - margin, 95.0 - margin);
            Point point6 = new Point(250.0 -  margin, -20.0 - margin);

            PathGeometry encirclement = new PathGeometry();
            PathFigure figure = new PathFigure();
            figure.StartPoint = point1;
            figure.Segments.Add(new LineSegment {Point = point2});
            figure.Segments.Add(new LineSegment {Point = point3});
            figure.Segments.Add(new LineSegment {Point = point4});
            figure.Segments.Add(new LineSegment {Point = point5});
            figure.Segments.Add(new LineSegment {Point = point6});
            figure.IsClosed = true;

            encirclement.Figures.Add(figure);

            TransformGroup group = new TransformGroup();

            // Scaling is applied before translation: canvas units become control units, then the
            // box is shifted so its centre sits on position. For example, ActualWidth 34 with
            // position.X 100 gives an X offset of 83.
            Transform transform1 = new ScaleTransform(ratioX * sizeRatioX,ratioY * sizeRatioY);
            group.Children.Add(transform1);
            Transform transform2 = new TranslateTransform(position.X - this.ActualWidth  * sizeRatioX / 2 + positionOffsetX * ratioX,
                                                             position.Y - this.ActualHeight * sizeRatioY / 2 + positionOffsetY * ratioY);
            group.Children.Add(transform2);

            encirclement.Transform = group;

            return encirclement;
        }
    }
}
