using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Interaction logic for SymbolDpL2.xaml
    /// </summary>
    public partial class SymbolDpL2 : SymbolBase
    {
        /// <summary>
        /// Constructs the SymbolDpL2 which is the L2 symbol for the dp graph. 
        /// </summary>
        public SymbolDpL2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the L2 Path's Xaml Geometry
        /// </summary>
        protected override Geometry SymbolGeometry { get { return this.path.Data; } }
        /// <summary>
        /// Gets the size of the L2 Path's Xaml Geometry
        /// </summary>
        protected override Size SymbolBaseSize { get { return new Size(this.canvas.ActualWidth, this.canvas.ActualHeight); } }

        /// This symbol has a stroke.
        protected override double ActualStrokeThickness { get { return this.path.StrokeThickness; } }
    }
}
