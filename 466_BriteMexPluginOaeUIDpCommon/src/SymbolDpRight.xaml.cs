using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Interaction logic for SymbolDpRight.xaml
    /// </summary>
    public partial class SymbolDpRight : SymbolBase, ISymbol
    {
        /// <summary>
        /// Constructs the SymbolDpRight which is the right marker symbol for the dp graph. 
        /// </summary>
        public SymbolDpRight()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the right Path's Xaml Geometry
        /// </summary>
        protected override Geometry SymbolGeometry { get { return this.path.Data; } }
        /// <summary>
        /// Gets the size of the right Path's Xaml Geometry
        /// </summary>
        protected override Size SymbolBaseSize { get { return new Size(this.canvas.ActualWidth, this.canvas.ActualHeight); } }
        /// This symbol has a stroke.
        protected override double ActualStrokeThickness { get { return this.path.StrokeThickness; } }
    }
}
