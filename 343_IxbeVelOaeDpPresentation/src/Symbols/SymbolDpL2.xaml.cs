/*
 * Code-behind for a symbol control whose XAML supplies a path inside a canvas. The
 * SymbolForeground dependency property and the constructor both paint the path's stroke. The three
 * overrides give the base class the path geometry, the canvas size and the stroke thickness.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    /// <summary>
    /// Interaction logic for SymbolDpL2.xaml
    /// </summary>
    public partial class SymbolDpL2 : SymbolBase, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Registered without a default value, so it reads null until assigned; the constructor
        /// colours the stroke directly and never sets this property.
        /// </summary>
        public static readonly DependencyProperty SymbolForegroundProperty =
            DependencyProperty.Register(
                "SymbolForeground",
                typeof(Brush),
                typeof(SymbolDpL2),
                new PropertyMetadata(
                     new PropertyChangedCallback(SymbolColorChangedHandler)));

        private static void SymbolColorChangedHandler(DependencyObject d,
                                  DependencyPropertyChangedEventArgs e)
        {
            // Setting the property to null reaches ChangeColor as null and clears the stroke.
            var symbolDpL2 = d as SymbolDpL2;
            if (symbolDpL2 != null)
            {
                symbolDpL2.ChangeColor(e.NewValue as Brush);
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

        public SymbolDpL2() : this(Brushes.Transparent)
        {
            
        }

        public SymbolDpL2(Brush symbolColor)
        {
            // InitializeComponent creates path from the XAML, so ChangeColor must come after it.
            InitializeComponent();

            this.ChangeColor(symbolColor);
        }

        private void ChangeColor(Brush symbolColor)
        {
            path.Stroke = symbolColor;
        }
    }
}
