/*
 * Queries PETUBE; InterpretAnswer converts the reply text to a boolean, exposed as Enabled, which
 * stays false until it runs.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region EPETUBE_Command

	internal class EPETUBE_Command : SimpleReplyCommand
	{
		public EPETUBE_Command() : base("EPETUBE", "PETUBE", 2000) {}

		public override void InterpretAnswer()
		{
			Enabled = Answer.ToBool();
		}

		public bool Enabled { get; private set; }
	}

	#endregion
}
