/*
 * Code-behind for the reflex decay options view; it only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using NorsaVel.MeasureControls;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.Presentation.SequenceDialog
{
    /// <summary>
    /// Interaction logic for ReflexDecayOptionsDialog.xaml
    /// </summary>
    public partial class ReflexDecayOptionsDialog
    {
        public ReflexDecayOptionsDialog()
        {
            InitializeComponent();
        }
    }
}
