/*
 * Design-time subclass of ReflexThresholdTableVm that passes null for all three base constructor
 * arguments and fills each cell with a two-digit placeholder. The first digit marks the row group:
 * ipsi right 0, ipsi left 1, contra right 2, contra left 3. The second digit marks the column: 0
 * to 4 for the threshold cells and 5 and 6 for the decay cells. Every DataItem gets false as its
 * second argument.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Reporting.ReflexThreshold;

namespace IxbeVel.Immittance.Reporting.DesignData {
	public class ReflexThresholdTableDesignVm
		: ReflexThresholdTableVm {

		#region Constructors
		[ExcludeFromCodeCoverage]
		public ReflexThresholdTableDesignVm()
			: base(null, null, null) {
			IpsiRight500 = new DataItem( "00", false);
			IpsiRight2000 = new DataItem( "01", false);
			IpsiRight1000 = new DataItem( "02", false);
			IpsiRight4000 = new DataItem( "03", false);
			IpsiRightBbn = new DataItem( "04", false);
			IpsiLeft500 = new DataItem( "10", false);
			IpsiLeft1000 = new DataItem( "11", false);
			IpsiLeft2000 = new DataItem( "12", false);
			IpsiLeft4000 = new DataItem( "13", false);
			IpsiLeftBbn = new DataItem( "14", false);
			ContraRight500 = new DataItem( "20", false);
			ContraRight1000 = new DataItem( "21", false);
			ContraRight2000 = new DataItem( "22", false);
			ContraRight4000 = new DataItem( "23", false);
			ContraRightBbn = new DataItem( "24", false);
			ContraLeft500 = new DataItem( "30", false);
			ContraLeft1000 = new DataItem( "31", false);
			ContraLeft2000 = new DataItem( "32", false);
			ContraLeft4000 = new DataItem( "33", false);
			ContraLeftBbn = new DataItem( "34", false);
			// Decay placeholders are plain strings rather than DataItem objects.
			DecayIpsiRight500 = "05";
			DecayIpsiRight1000 = "06";
			DecayIpsiLeft500 = "15";
			DecayIpsiLeft1000 = "16";
			DecayContraRight500 = "25";
			DecayContraRight1000 = "26";
			DecayContraLeft500 = "35";
			DecayContraLeft1000 = "36";
			ProbeToneText = "Probe tone: 226 Hz";
			DecayShow = true;
		}
		#endregion
	}
}
