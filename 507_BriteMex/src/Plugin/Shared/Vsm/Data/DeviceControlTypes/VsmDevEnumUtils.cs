/*
 * Extension helpers for probe enums: SupportsRECD is true only for the ER2 and Remote2 probe
 * types, and Includes tests whether a probe selection covers one given ear.
 */
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes
{
	public static class VsmDevEnumUtils
	{
		#region Probe type helpers

		public static bool SupportsRECD(this ProbeType probeType)
		{
			return probeType == ProbeType.ER2 || probeType == ProbeType.Remote2;
		}

		#endregion

		#region EarStates helpers

		/// <summary>
		/// A probe selection (which may be <see cref="EarStates.Both"/>) includes the
		/// given individual ear.
		/// </summary>
		public static bool Includes(this EarStates probeSelection, EarStates ear)
		{
			switch (probeSelection)
			{
				case EarStates.Left:
					return ear == EarStates.Left;
				case EarStates.Right:
					return ear == EarStates.Right;
				// Both covers either single ear but not Both itself, so Both.Includes(Both)
				// returns false.
				case EarStates.Both:
					return ear == EarStates.Left || ear == EarStates.Right;
				default:
					return false;
			}
		}

		#endregion
	}
}
