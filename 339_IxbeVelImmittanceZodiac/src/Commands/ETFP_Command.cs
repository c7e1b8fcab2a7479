using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region ETFP_Command

	/// <summary>
	/// Parameters are sent with culture-default ToString, so a decimal comma locale changes the
	/// pressure and interval text.
	/// </summary>
	internal class ETFP_Command  : ArgsReplyCommand
	{
		/// <summary>
		/// Expects an "ACK" reply with zero arguments within 2000 ms.
		/// </summary>
		public ETFP_Command(int type, Ear ear, double pressure, int pumpSpeed, double measurementInterval)
			: base(
				new System.Collections.Generic.List<string>
				{
					"ETFP", type.ToString(), ear.ToFwString(), pressure.ToString(), pumpSpeed.ToString(), measurementInterval.ToString()
				},
				"ACK", 0, 2000)
		{}
	}

	#endregion
}
