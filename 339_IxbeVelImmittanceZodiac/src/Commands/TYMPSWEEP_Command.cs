/*
 * Starts a tympanometry pressure sweep, sending the ear, curve number, probe tone frequency,
 * pressure limits, direction, pump speed and stop criterion.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region TYMPSWEEP_Command

	[ExcludeFromCodeCoverage]
	public class TYMPSWEEP_Command : ArgsReplyCommand
	{
		/// <summary>
		/// A fixed "0" token sits between pump speed and stop criterion; removing it would move the
		/// stop criterion into the wrong position.
		/// </summary>
		public TYMPSWEEP_Command(Ear ear, int fwCurveNumber, int ptFrequency_Hz, int low_daPa, int high_daPa,
			SweepDirection sweepDirection, int pumpSpeed, int stopCriterion)
			: base(
				new System.Collections.Generic.List<string>
				{
					"TYMPSWEEP", ear.ToFwString(), fwCurveNumber.ToString(), ptFrequency_Hz.ToString(),
					low_daPa.ToString(), high_daPa.ToString(), sweepDirection.ToFwString(), pumpSpeed.ToString(), "0", stopCriterion.ToString()
				},
				"ACKTYMP", 1, 2000)
		{}
	}

	#endregion
}
