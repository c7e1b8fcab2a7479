/*
 * Symbol control whose XAML provides a filled path in a canvas. The fill comes from the
 * constructor argument, transparent by default, and is replaced whenever SymbolForeground changes.
 * The overrides give SymbolBase the path's data as geometry, the canvas's actual size as design
 * size and the path's stroke thickness, so the inherited GetEncirclement outlines this symbol's
 * own shape.
 */
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    /// <summary>
    /// Interaction logic for SymbolResultUnknown.xaml
    /// </summary>
    public partial class SymbolResultUnknown : SymbolBase
    {
        public SymbolResultUnknown() : this(Brushes.Transparent) { }

        public SymbolResultUnknown(Brush symbolColor)
        {
            InitializeComponent();

            ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
            // Only the fill is coloured, so the stroke keeps whatever the XAML sets.
            path.Fill = symbolColor;
        }

        private static void SymbolColorChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SymbolResultUnknown symbol = d as SymbolResultUnknown;
            if (symbol != null)
            {
                // A null new value clears the fill.
                symbol.ChangeColor(e.NewValue as Brush);
            }
        }

        public static readonly DependencyProperty SymbolForegroundProperty =
            DependencyProperty.Register("SymbolForeground", typeof(Brush), typeof(SymbolResultUnknown),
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
            // Stays zero until layout, and the inherited GetEncirclement then returns an empty
            // rectangle.
            get { return new Size(canvas.ActualWidth, canvas.ActualHeight); }
        }

        protected override double ActualStrokeThickness
        {
            get { return path.StrokeThickness; }
        }
    }
}
