/*
 * Starts a manual reflex threshold run, sending the stimulus output as its firmware code and only
 * argument.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region REFLEXTHMANSTART_Command

	internal class REFLEXTHMANSTART_Command : AckReplyCommand
	{
		public REFLEXTHMANSTART_Command(StimulusOutput stimulusOutput)
			: base("REFLEXTHMANSTART", stimulusOutput.ToFwString()) { }
	}

	#endregion
}
