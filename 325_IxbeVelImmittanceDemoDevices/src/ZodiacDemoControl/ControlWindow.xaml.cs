/*
 * Code-behind for a measure window whose constructor only loads its XAML-defined content through
 * InitializeComponent and holds no other logic.
 */
using System.Diagnostics.CodeAnalysis;
using ValdaVan.Modules.Common.BtSerial.Interface;
using IxbeVel.Immittance.Interface;
using Jalvetro.Framework.DI.Interface;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.DemoDevices.ZodiacDemoControl
{
    [ExcludeFromCodeCoverage]
    public partial class ControlWindow : MeasureWindow
    {
        public ControlWindow()
        {
            InitializeComponent();
        }
    }
}
