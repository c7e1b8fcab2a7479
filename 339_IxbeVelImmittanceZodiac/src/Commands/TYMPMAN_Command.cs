using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region TYMPMAN_Command

	internal class TYMPMAN_Command : ArgsReplyCommand
	{
		/// <summary>
		/// Doubles use culture-default ToString, so frequency and pressure depend on the current
		/// culture.
		/// </summary>
		public TYMPMAN_Command(Ear ear, int fwCurveNumber, double ptFrequency_Hz, double pressure_daPa, int pumpSpeed, int baselineCompensation)
			: base(
				new System.Collections.Generic.List<string>
				{
					"TYMPMAN", ear.ToFwString(), fwCurveNumber.ToString(),
					ptFrequency_Hz.ToString(), pressure_daPa.ToString(), pumpSpeed.ToString(), baselineCompensation.ToString()
				},
				"ACKTYMPMAN", 1, 2000)
		{ }
	}

	#endregion
}
