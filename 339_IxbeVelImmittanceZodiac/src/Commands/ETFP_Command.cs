using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region ETFP_Command

	/// <summary>
	/// Pressure and interval are sent with invariant-culture ToString, so the locale does not change
	/// their text.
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
					"ETFP", type.ToString(), ear.ToFwString(), pressure.ToString(System.Globalization.CultureInfo.InvariantCulture), pumpSpeed.ToString(), measurementInterval.ToString(System.Globalization.CultureInfo.InvariantCulture)
				},
				"ACK", 0, 2000)
		{}
	}

	#endregion
}
