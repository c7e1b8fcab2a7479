/*
 * Sends the three sound set strings unchanged, in parameter order, as the arguments of the SOUND
 * command.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region SOUND_Command

	public class SOUND_Command : AckReplyCommand
	{
		public SOUND_Command(string systemSoundSet, string measurementCompletedSoundSet, string measurementFiledSoundSet)
			: base("SOUND", systemSoundSet, measurementCompletedSoundSet, measurementFiledSoundSet)
		{ }
	}

	#endregion
}
