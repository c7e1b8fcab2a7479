/*
 * Code-behind for the decay table view control, which only loads its XAML.
 */
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Reporting.Decay {
	public partial class DecayTableView
		: MeasureControl {

		#region Constructor
		public DecayTableView() {
			InitializeComponent();
		}
		#endregion

	}
}
