/*
 * Reads DevicePressure, ScrPressure and DiagPressure from reply tokens 1, 2 and 3 in
 * InterpretArgs; each stays zero until then.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region READPRESSURE_Command

	internal class READPRESSURE_Command : ArgsReplyCommand
	{
		public READPRESSURE_Command()
			: base("READPRESSURE", "READPRESSURE", 3, 2000) { }

		public double DevicePressure { get; private set; }

		public double ScrPressure { get; private set; }
		public double DiagPressure { get; private set; }

		/// <summary>
		/// Returns DiagPressure only for ProbeType.Diagnostic; every other probe value gets
		/// ScrPressure.
		/// </summary>
		public double Pressure(ProbeType probe)
		{
			return probe == ProbeType.Diagnostic ? DiagPressure : ScrPressure;
		}

		#region Interface void InterpretArgs()

		public override void InterpretArgs()
		{
			DevicePressure = Args[1].ToDouble();
			ScrPressure = Args[2].ToDouble();
			DiagPressure = Args[3].ToDouble();
		}

		#endregion
	}

	#endregion
}
