/*
 * Code-behind for a MeasureControl-derived control; the constructor does nothing beyond
 * InitializeComponent, which loads the markup-defined content, so no logic is added here.
 */
using System.Windows.Markup;
using NorsaVel.CommonControls.AutoCheckRadioButton;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    /// <summary>
    /// Interaction logic for StepSizeControl.xaml
    /// </summary>
    public partial class StepSizeControl : BriteMex.MeasureControl.MeasureControl
    {
        public StepSizeControl()
        {
            InitializeComponent();
        }
    }
}
