/*
 * This LED mask returns true only on the Tone channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableTinnitusMask : LEDMask
	{
		internal override bool Mask(AcpKeyId ledId, Channel channel)
		{
			return channel == Channel.Tone;
		}
	}
}
