/*
 * Code-behind for the Tymp options dialog view; as a MeasureControl it only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.SequenceDialog
{
    /// <summary>
    ///     Interaction logic for TympOptionsDialog.xaml
    /// </summary>
    public partial class TympOptionsDialog : MeasureControl
    {
        #region Constructor

        public TympOptionsDialog()
        {
            InitializeComponent();
        }

        #endregion
    }
}
