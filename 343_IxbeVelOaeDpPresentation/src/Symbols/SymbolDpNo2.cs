/*
 * Defines a WPF symbol control whose highlight outline is built by hand, because SymbolGeometry
 * returns null. A SymbolForeground brush is held as a dependency property. Its change callback,
 * like the constructor, hands the brush to ChangeColor. GetEncirclement takes the canvas element's
 * laid-out size as the base size and builds a five-point polygon around it in canvas units, padded
 * by the requested spacing. It then scales that polygon to the control's size and centres it on a
 * given position.
 */
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    /// <summary>
    /// Symbol control.
    /// </summary>
    public partial class SymbolDpNo2 : SymbolBase
    {
        /// <summary>
        /// Symbol foreground dependency property
        /// </summary>
        public static readonly DependencyProperty SymbolForegroundProperty =
            DependencyProperty.Register("SymbolForeground",
                typeof(Brush),
                typeof(SymbolDpNo2),
                new PropertyMetadata(SymbolColorChangedHandler));

        /// <inheritdoc />
        public SymbolDpNo2() : this(Brushes.Transparent)
        {
        }

        /// <inheritdoc />
        /// <param name="symbolColor">Symbol parameter.</param>
        public SymbolDpNo2(Brush symbolColor)
        {
            // InitializeComponent loads the markup part of this partial class, including the
            // canvas element that SymbolBaseSize measures.
            InitializeComponent();

            // The brush goes straight to ChangeColor and is not written to SymbolForeground. That
            // property keeps its null default, and its change callback does not run during
            // construction.
            ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
        }

        /// <summary>
        /// Symbol style event handler
        /// </summary>
        private static void SymbolColorChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by the registration, so the sender is cast back to
            // its instance. A NewValue that is not a Brush arrives at ChangeColor as null.
            if (d is SymbolDpNo2 me)
            {
                me.ChangeColor(e.NewValue as Brush);
            }
        }

        /// <summary>
        /// The foreground brush for the symbol
        /// </summary>
        public Brush SymbolForeground
        {
            get => (Brush) GetValue(SymbolForegroundProperty);
            set => SetValue(SymbolForegroundProperty, value);
        }


        /// <summary>
        ///     Gets the geometry that represents the symbol.
        /// </summary>
        protected override Geometry SymbolGeometry => null;

        /// <summary>
        /// The symbol size.
        /// </summary>
        protected override Size SymbolBaseSize => new Size(canvas.ActualWidth, canvas.ActualHeight);

        /// <summary>
        /// The symbol stroke thickness.
        /// </summary>
        protected override double ActualStrokeThickness => 0;

        ///<inheritdoc/>
        public override Geometry GetEncirclement(Point position, double spacing)
        {
            // Before layout the canvas reports zero size. Returning an empty rectangle here keeps
            // the divisions below from producing infinite scale factors.
            if ((SymbolBaseSize.Width == 0) || (SymbolBaseSize.Height == 0))
            {
                return new RectangleGeometry();
            }

            var highlightValue = Highlighted ? 2 : 0;

            double scale = 1;
            double scaleCyclic = 1;
            double deltaX = 0;
            double deltaY = 0;
            // Example: ActualWidth 32 over a canvas 16 wide gives scaleX 2. With scaleY also 2 and
            // spacing 4, actualSpacing is 4 / 2 + 0 = 2 canvas units, which becomes 4 control
            // units again once scaled.
            double scaleX = ActualWidth / SymbolBaseSize.Width;
            double scaleY = ActualHeight / SymbolBaseSize.Height;
            double actualSpacing = (spacing / ((scaleX + scaleY) / 2)) + ActualStrokeThickness;
            // Corners are in canvas units. The left edge is pushed left and up, the bottom corners
            // down, and the right corners right, plus 2 more when highlighted. p5 is a top point
            // at fixed x 8. With actualSpacing 2, p1 is (1, -4).
            Point p1 = new Point(3 - actualSpacing, -2 - actualSpacing);
            Point p2 = new Point(2 - actualSpacing, 15 + actualSpacing);
            Point p3 = new Point(13 + actualSpacing + highlightValue, 15 + actualSpacing);
            Point p4 = new Point(13 + actualSpacing + highlightValue, -2 - actualSpacing);
            Point p5 = new Point(8, -3 - actualSpacing);


            PathGeometry geometry9 = new PathGeometry();
            PathFigure pathFigure9 = new PathFigure();
            pathFigure9.StartPoint = p1;
            pathFigure9.Segments.Add(new LineSegment { Point = p2 });
            pathFigure9.Segments.Add(new LineSegment { Point = p3 });
            pathFigure9.Segments.Add(new LineSegment { Point = p4 });
            pathFigure9.Segments.Add(new LineSegment { Point = p5 });
            pathFigure9.Segments.Add(new LineSegment { Point = p1 });
            geometry9.Figures.Add(pathFigure9);
            // The group applies its children in order: first scaling into control units, then a
            // shift that centres the result on position. Example: position (100, 50) with
            // ActualWidth and ActualHeight 32 scales p1 (1, -4) to (2, -8), then shifts it by (84,
            // 34) to (86, 26).
            TransformGroup transformGroup9 = new TransformGroup();
            Transform transform9 = new ScaleTransform(scaleX * scale, scaleY * scaleCyclic);
            transformGroup9.Children.Add(transform9);
            Transform transform9A = new TranslateTransform(position.X - ActualWidth * scale / 2 + deltaX * scaleX, position.Y - ActualHeight * scaleCyclic / 2 + deltaY * scaleY);
            transformGroup9.Children.Add(transform9A);
            geometry9.Transform = transformGroup9;
            return geometry9;
        }
    }
}
