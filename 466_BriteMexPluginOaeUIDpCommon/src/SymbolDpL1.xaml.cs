using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Interaction logic for SymbolDpL1.xaml
    /// </summary>
    public partial class SymbolDpL1 : SymbolBase
    {
        /// <summary>
        /// Constructs the SymbolDpL1 which is the L1 symbol for the dp graph. 
        /// </summary>
        public SymbolDpL1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the L1 Path's Xaml Geometry
        /// </summary>
        protected override Geometry SymbolGeometry { get { return this.path.Data; } }
        /// <summary>
        /// Gets the size of the L1 Path's Xaml Geometry
        /// </summary>
        protected override Size SymbolBaseSize { get { return new Size(this.canvas.ActualWidth, this.canvas.ActualHeight); } }
        /// This symbol has a stroke.
        protected override double ActualStrokeThickness { get { return this.path.StrokeThickness; } }
    }
}
