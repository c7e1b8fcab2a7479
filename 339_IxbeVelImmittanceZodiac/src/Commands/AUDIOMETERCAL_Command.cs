/*
 * Builds an AUDIOMETERCAL upload one token at a time: the name, an output selector, the RETSPL
 * flag, the coupler, then every value in list order, and hands the finished list to
 * BuildFwCommand.
 */
using System.Collections.Generic;

using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region AUDIOMETERCAL_Command

	internal class AUDIOMETERCAL_Command : AckReplyCommand
	{
		public AUDIOMETERCAL_Command(ProbeType probe, bool contra, bool retspl, CalibrationCoupler coupler, IList<double> values)
		{
			var cmdlist = new List<string>();
			cmdlist.Add("AUDIOMETERCAL");									// command name
			// When contra is set, the fixed selector "2" replaces the probe code, so the probe
			// argument is ignored.
			cmdlist.Add(contra ? "2" : probe.ToFwString());					// Param1
			cmdlist.Add(retspl.ToFwString());								// Param2
			cmdlist.Add(coupler.ToFwString());								// Param3
			foreach (var val in values)										// Param4-24
			{
				cmdlist.Add(val.ToFwString());
			}
			BuildFwCommand(cmdlist);
		}
	}

	#endregion
}
