/*
 * Symbol control whose XAML provides a path inside a canvas. The colour goes to the path's stroke,
 * first from the constructor argument and then whenever SymbolForeground changes. The overrides
 * give SymbolBase the path's data as geometry, the canvas's actual size as design size and the
 * path's stroke thickness, so the base GetEncirclement outlines this symbol. The parameterless
 * constructor starts transparent.
 */
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    /// <summary>
    /// Interaction logic for SymbolDpL1.xaml
    /// </summary>
    public partial class SymbolDpL1 : SymbolBase
    {
        public SymbolDpL1() : this(Brushes.Transparent) { }

        public SymbolDpL1(Brush symbolColor)
        {
            InitializeComponent();

            ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
            // Only the stroke is coloured, unlike the filled symbols.
            path.Stroke = symbolColor;
        }

        private static void SymbolColorChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SymbolDpL1 symbol = d as SymbolDpL1;
            if (symbol != null)
            {
                // A null new value clears the stroke.
                symbol.ChangeColor(e.NewValue as Brush);
            }
        }
        
        public static readonly DependencyProperty SymbolForegroundProperty =
            DependencyProperty.Register("SymbolForeground", typeof(Brush), typeof(SymbolDpL1),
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
            // Stays zero until the canvas has been laid out, and then GetEncirclement returns an
            // empty rectangle.
            get { return new Size(canvas.ActualWidth, canvas.ActualHeight); }
        }

        protected override double ActualStrokeThickness
        {
            get { return path.StrokeThickness; }
        }
    }
}
