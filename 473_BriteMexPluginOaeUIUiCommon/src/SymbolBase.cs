namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using BriteMex.WpfGraph;

    /// <summary>
    /// Base of the OAE point symbols (DP points, accepted/rejected/noisy marks): a control whose
    /// XAML draws the mark on a canvas of SymbolBaseSize, scaled to the control's size, and which a
    /// scatter shape places on the graph as an ISymbol. The graph clips its lines around
    /// GetEncirclement.
    /// </summary>
    public abstract class SymbolBase : UserControl, ISymbol
    {
        /// <summary> The mark's outline, in the units of the symbol's canvas. </summary>
        protected abstract Geometry SymbolGeometry { get; }

        /// <summary> The size of the symbol's canvas. </summary>
        protected abstract Size SymbolBaseSize { get; }

        protected abstract double ActualStrokeThickness { get; }

        /// <summary> The fill the graph gives the symbol (its foreground). </summary>
        public Brush Brush
        {
            get { return Foreground; }
            set { Foreground = value; }
        }

        public double StrokeThickness { get; set; }

        /// <summary> A point of the selected curve: its encirclement is drawn wider. </summary>
        public bool Highlighted { get; set; }

        public bool Selected { get; set; }

        /// <summary>
        /// The outline of the symbol drawn at position (its top left corner on the graph canvas),
        /// widened by spacing pixels: the bounds of the mark scaled to the symbol's size; the
        /// symbol's whole box when the mark has no geometry or the canvas is not measured yet.
        /// </summary>
        public virtual Geometry GetEncirclement(Point position, double spacing)
        {
            Rect box = new Rect(position, new Size(ActualWidth, ActualHeight));
            Geometry geometry = SymbolGeometry;
            if (geometry != null && !geometry.Bounds.IsEmpty && SymbolBaseSize.Width > 0 && SymbolBaseSize.Height > 0)
            {
                double ratioX = ActualWidth / SymbolBaseSize.Width;
                double ratioY = ActualHeight / SymbolBaseSize.Height;
                Rect bounds = geometry.Bounds;
                box = new Rect(position.X + bounds.X * ratioX, position.Y + bounds.Y * ratioY, bounds.Width * ratioX, bounds.Height * ratioY);
            }

            box.Inflate(spacing, spacing);
            return new RectangleGeometry(box);
        }
    }
}
