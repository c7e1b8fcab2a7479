/*
 * Hosts the gain-difference graph in a WPF UserControl whose markup is loaded by the generated
 * InitializeComponent; the data and axis settings shown come from its bound view model.
 */
using System.Windows.Controls;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGainDifference
{
    /// <summary>
    /// Interaction logic for NoiseReductionGainDifferenceView.xaml.
    /// </summary>
    public partial class NoiseReductionGainDifferenceView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="NoiseReductionGainDifferenceView" /> class.
        /// </summary>
        public NoiseReductionGainDifferenceView()
        {
            // Must run first so the controls declared in the XAML exist before any binding or code
            // touches them.
            this.InitializeComponent();
        }

        #endregion
    }
}
