/*
 * Code-behind for a path-in-canvas symbol whose stroke takes the colour passed to the constructor
 * and any later SymbolForeground value. Its overrides give the base class the path geometry, the
 * canvas size and the stroke thickness.
 */
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    public partial class SymbolDpRight : SymbolBase, System.Windows.Markup.IComponentConnector
    {
        public SymbolDpRight() : this(Brushes.Transparent)
        {
        }

        public SymbolDpRight(Brush symbolColor)
        {
            InitializeComponent();

            // Must follow InitializeComponent, which assigns path.
            this.ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
            this.path.Stroke = symbolColor;
        }

        private static void SymbolColorChangedHandler(DependencyObject d,
                                  DependencyPropertyChangedEventArgs e)
        {
            var symbolDpRight = d as SymbolDpRight;
            if (symbolDpRight != null)
            {
                symbolDpRight.ChangeColor(e.NewValue as Brush);
            }
        }

        public Brush SymbolForeground
        {
            get => (Brush)GetValue(SymbolForegroundProperty);
            set => SetValue(SymbolForegroundProperty, value);
        }

        protected override Geometry SymbolGeometry => this.path.Data;
        protected override Size SymbolBaseSize => new Size(this.canvas.ActualWidth, this.canvas.ActualHeight);
        protected override double ActualStrokeThickness => this.path.StrokeThickness;

        /// <summary>
        /// Although declared last, this static field is initialised before any instance is created,
        /// so the property is registered before the constructors or the accessors above run.
        /// </summary>
        public static readonly DependencyProperty SymbolForegroundProperty =
            DependencyProperty.Register(
                "SymbolForeground",
                typeof(Brush),
                typeof(SymbolDpRight),
                new PropertyMetadata(
                     new PropertyChangedCallback(SymbolColorChangedHandler)));
    }
}
