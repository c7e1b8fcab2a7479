using System;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice
{
	/// <summary>
	/// Reply tokens of the Sparc/Dragonfly REM device: the common Alligator tokens, and the
	/// cool-down (safe power) mute flag of INE/ine reported as SoundMutedStatusChanged.
	/// </summary>
	public class TokenHandlers : BaseTokenHandler
	{
		private bool? soundMuted;

		public event EventHandler<EventArgs<bool>> SoundMutedStatusChanged;

		public override void INE(int selfTestErrorCode, int coolDownMute)
		{
			base.INE(selfTestErrorCode, coolDownMute);
			bool muted = coolDownMute != 0;
			if (soundMuted != muted)
			{
				soundMuted = muted;
				if (SoundMutedStatusChanged != null)
					SoundMutedStatusChanged(this, new EventArgs<bool>(muted));
			}
		}
	}
}
