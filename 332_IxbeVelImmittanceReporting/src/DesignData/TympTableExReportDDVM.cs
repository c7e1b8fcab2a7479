/*
 * Design-time subclass that overwrites every column created by the base with the same fixed sample
 * strings, so each column shows identical values.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Reporting.TympTable;

namespace IxbeVel.Immittance.Reporting.DesignData {
	[ExcludeFromCodeCoverage]
	public class TympTableExReportDDVM
		: TympTableExReportVM {
		public TympTableExReportDDVM() {
			foreach ( TympTableExColumnVM column in this.Columns) {
				column.ProbeToneString = "226";
				column.SaString = "0.76";
				column.TppString = "-17";
				column.EcvString = "0.80";
				column.TwString = "79";
				column.TympTypeString = "A";
				column.SweepSpeedString = "400";
			}
		}
	}
}
