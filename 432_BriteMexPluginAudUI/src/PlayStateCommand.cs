/*
 * Produces settings whose only change is the play state given at construction.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Performs the Command
	/// </summary>
	internal class PlayStateCommand : CPCommandBase<MeasurementState>
	{
		internal PlayStateCommand(IAudioDevice audiometer, MeasurementState state)
			: base(audiometer, state, null, null)
		{
		}

		protected override MeasurementSettings GetMeasurementSettings()
		{
			// PlayState is set directly on the new object rather than through a helper.
			return new MeasurementSettings(false) { PlayState = TheNewValue };
		}
	}
}
