/*
 * Hosts a XAML-defined canvas symbol and builds a five-cornered outline around it at a given
 * screen position. Changes to SymbolForeground and both constructors go through ChangeColor.
 * Because SymbolGeometry is null and ActualStrokeThickness is 0, the outline margin depends on
 * spacing alone. GetEncirclement scales the outline from canvas units to the control's actual size
 * and widens its right side while Highlighted is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    public partial class SymbolDpNo1
    {
        public static readonly DependencyProperty SymbolForegroundProperty
                                        = DependencyProperty.Register
                                          ("SymbolForeground", typeof(Brush),
                                           typeof(SymbolDpNo1),
                                           new PropertyMetadata(SymbolColorChangedHandler));

        public Brush SymbolForeground
        {
            get { return (Brush)GetValue(SymbolForegroundProperty); }
            set { SetValue(SymbolForegroundProperty, value); }
        }

        protected override Geometry SymbolGeometry
        {
            get { return null; }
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
            get { return 0; }
        }

        public SymbolDpNo1()
            : this(Brushes.Transparent)
        {
        }

        public SymbolDpNo1(Brush symbolColor)
        {
            InitializeComponent();

            ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
        }

        private static void SymbolColorChangedHandler(DependencyObject d,
                                                         DependencyPropertyChangedEventArgs e)
        {
            var symbol = d as SymbolDpNo1;
            if (symbol != null)
            {
                symbol.ChangeColor(e.NewValue as Brush);
            }
        }

        public override Geometry GetEncirclement(Point position, double spacing)
        {
            // A canvas that has not been laid out reports zero size, and the empty geometry avoids
            // dividing by zero.
            if ((SymbolBaseSize.Width == 0.0) || (SymbolBaseSize.Height == 0.0))
            {
                return new RectangleGeometry();
            }

            // Adds 2 canvas units to points 3, 4 and 5 only, so a highlighted symbol gets a wider
            // outline on that side.
            double extendedwidth = Highlighted ? 2 : 0;

            const double sizeRatioX = 1.0;
            const double sizeRatioY = 1.0;

            const double positionOffsetX = 0.0;
            const double positionOffsetY = 0.0;

            double ratioX = (this.ActualWidth / SymbolBaseSize.Width);
            double ratioY = (this.ActualHeight / SymbolBaseSize.Height);

            // With zero stroke this is spacing divided by the mean scale; ratios of 0.5 and
            // spacing 1 give a margin of 2.
            double margin = spacing / ((ratioX + ratioY) / 2.0) + ActualStrokeThickness;

            // The left edge is at x 3, the bottom at y 17 and the right edge at x 14, with a
            // slanted edge from (14,14) up to (10,-2). Example: margin 1, not highlighted, gives
            // (2,-1), (2,18), (15,18), (15,13) and (11,-3).
            Point point1 = new Point(3 - margin, 0.0 - margin);
            Point point2 = new Point(3 - margin, 17.0 + margin);

            Point point3 = new Point(14 + margin + extendedwidth, 17.0 + margin);
            Point point4 = new Point(14 + margin + extendedwidth, 14.0 - margin);

            Point point5 = new Point(10 + margin  + extendedwidth, -2.0 - margin);

            PathGeometry encirclement = new PathGeometry();
            PathFigure figure = new PathFigure();
            figure.StartPoint = point1;
            figure.Segments.Add(new LineSegment { Point = point2 });
            figure.Segments.Add(new LineSegment { Point = point3 });
            figure.Segments.Add(new LineSegment { Point = point4 });
            figure.Segments.Add(new LineSegment { Point = point5 });
            // The figure is closed by an explicit segment back to the start instead of by
            // IsClosed.
            figure.Segments.Add(new LineSegment { Point = point1 });

            encirclement.Figures.Add(figure);

            TransformGroup group = new TransformGroup();

            // Scaling runs before translation, so the canvas box is sized to
            // ActualWidth×ActualHeight and then centred on position.
            Transform transform1 = new ScaleTransform(ratioX * sizeRatioX, ratioY * sizeRatioY);
            group.Children.Add(transform1);
            Transform transform2 = new TranslateTransform(position.X - this.ActualWidth * sizeRatioX / 2 + positionOffsetX * ratioX,
                                                             position.Y - this.ActualHeight * sizeRatioY / 2 + positionOffsetY * ratioY);
            group.Children.Add(transform2);

            encirclement.Transform = group;

            return encirclement;
        }
    }
}
