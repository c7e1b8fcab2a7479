/*
 * Enum holding two count constants: four channels and nineteen gains.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	public enum InstrumentDefinitions
	{
		NumChannels = 4,
		NumGains = 19,
	}
}
