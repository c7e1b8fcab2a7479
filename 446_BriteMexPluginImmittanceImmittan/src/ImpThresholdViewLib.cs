/*
 * Enums for the norm region and the reference Y-axis unit.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
	using System.Runtime.InteropServices;

	public enum TTympNormRegion
	{
		NormRegion_Adult = 0,
		NormRegion_Infant = 1,
	};

	[GuidAttribute("a37cbbf2-f115-496e-a215-b94a5c88fa96")]
	public enum TRefYUnitWrapped
	{
		/// <summary>
		/// Browsable(false) marks this member, as it does ERYU_UNKNOWN, but not the four units
		/// between them.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		ERYU_MMHO = 0,
		ERYU_CC,
		ERYU_ML,
		ERYU_CM3,
		ERYU_UL,
		[System.ComponentModel.Browsable(false)]
		ERYU_UNKNOWN      // neither selected
	}
}
