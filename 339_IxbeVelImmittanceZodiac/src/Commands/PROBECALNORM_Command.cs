/*
 * Sends the calibration standard for a probe given as a raw firmware code, and waits longer for
 * the reply when that code is "2".
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region PROBECALNORM_Command

	internal class PROBECALNORM_Command : AckReplyCommand
	{
		public PROBECALNORM_Command(string fwprobe, CalibrationStandard std)
			: base("PROBECALNORM", fwprobe, std.ToFwString())
		{
			TimeToWaitForReply = fwprobe == "2" ? 30000 : 5000;		// plug is time consuming
		}
	}

	#endregion
}
