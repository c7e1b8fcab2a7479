using System.Windows;
using System.Windows.Media;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Se
{
    /// <summary>
    /// Interaction logic for PeakCanvasControl.xaml: the mark the SE spectral graph sets above each
    /// spontaneous emission peak.
    /// </summary>
    public partial class PeakCanvasControl : SymbolBase
    {
        public PeakCanvasControl()
        {
            InitializeComponent();
        }

        protected override Geometry SymbolGeometry { get { return this.path.Data; } }

        protected override Size SymbolBaseSize { get { return new Size(this.canvas.Width, this.canvas.Height); } }

        /// The mark is filled and has no stroke.
        protected override double ActualStrokeThickness { get { return 0; } }
    }
}
