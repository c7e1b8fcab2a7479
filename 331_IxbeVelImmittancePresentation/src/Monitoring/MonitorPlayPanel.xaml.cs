/*
 * Code-behind for the monitoring play panel view; it only builds the controls declared in its
 * XAML.
 */
using System.Windows.Controls;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Monitoring
{
    public partial class MonitorPlayPanel : MeasureControl
    {
        public MonitorPlayPanel()
        {
            // This builds the controls declared in the XAML, so the panel has content once
            // constructed.
            this.InitializeComponent();
        }
    }
}
