using System.Globalization;
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region TYMPMAN_Command

	internal class TYMPMAN_Command : ArgsReplyCommand
	{
		/// <summary>
		/// Doubles are sent as invariant-culture whole numbers, so frequency and pressure do not
		/// depend on the current culture.
		/// </summary>
		public TYMPMAN_Command(Ear ear, int fwCurveNumber, double ptFrequency_Hz, double pressure_daPa, int pumpSpeed, int baselineCompensation)
			: base(
				new System.Collections.Generic.List<string>
				{
					"TYMPMAN", ear.ToFwString(), fwCurveNumber.ToString(),
					ptFrequency_Hz.ToString("F0", CultureInfo.InvariantCulture), pressure_daPa.ToString("F0", CultureInfo.InvariantCulture), pumpSpeed.ToString(), baselineCompensation.ToString()
				},
				"ACKTYMPMAN", 1, 2000)
		{ }
	}

	#endregion
}
