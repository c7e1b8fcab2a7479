/*
 * Code-behind for the deflection table view, a MeasureControl whose constructor only loads its
 * XAML-defined layout through InitializeComponent.
 */
using System.Windows;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold 
{
    /// <summary>
    /// Interaction logic for ReflexThresholdDeflectionTableView.xaml
    /// </summary>
    public partial class ReflexThresholdDeflectionTableView : MeasureControl
    {
        public ReflexThresholdDeflectionTableView()
        {
            InitializeComponent();
        }
    }
}
