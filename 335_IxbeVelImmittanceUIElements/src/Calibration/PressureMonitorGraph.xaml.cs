/*
 * Code-behind for a measure control that shows a pressure monitor graph; its constructor only
 * loads the XAML-defined layout.
 */
using NorsaVel.MeasureControls;
using System.Diagnostics.CodeAnalysis;
using System.Windows;


namespace IxbeVel.Immittance.UIElements.Calibration {
	/// <summary>
	/// Interaction logic for PressureMonitorGraph.xaml
	/// </summary>
	[ExcludeFromCodeCoverage]
	public partial class PressureMonitorGraph : MeasureControl {
		public PressureMonitorGraph() {
			InitializeComponent();
		}
	}
}
