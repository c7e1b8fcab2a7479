/*
 * Code-behind for the decay table element control, which only loads its XAML.
 */
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Reporting.Decay {
	public partial class DecayTableElement
		: MeasureControl {

		#region Constructor
		public DecayTableElement() {
			InitializeComponent();
		}
		#endregion

	}
}
