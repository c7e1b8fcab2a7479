/*
 * Starts admittance calibration: the enum argument goes out as its integer value and the
 * dynamic-probetone flag as firmware boolean text.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region ADMITTANCECALIBSTART_Command

	internal class ADMITTANCECALIBSTART_Command : AckReplyCommand
	{
		public ADMITTANCECALIBSTART_Command(ADMITTANCECALIBSTART_Arg arg, bool dynamicProbetone)
			:base("ADMITTANCECALIBSTART", ((int)arg).ToString(), dynamicProbetone.ToFwString()) { }
	}

	#endregion
}
