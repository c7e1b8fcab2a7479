/*
 * Reads three ADC values: InterpretArgs copies reply tokens 1, 2 and 3 into ADC0, ADC1 and ADC2,
 * which stay zero until it runs.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region READADC_Command

	public class READADC_Command : ArgsReplyCommand
	{
		public READADC_Command()
			: base("READADC", "READADC", 3, 2000) { }
		
		public double ADC0 { get; private set; }
		public double ADC1 { get; private set; }
		public double ADC2 { get; private set; }


		#region Interface void InterpretArgs()

		public override void InterpretArgs()
		{
			ADC0 = Args[1].ToDouble();
			ADC1 = Args[2].ToDouble();
			ADC2 = Args[3].ToDouble();
		}

		#endregion
	}

	#endregion
}
