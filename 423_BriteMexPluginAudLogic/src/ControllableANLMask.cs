/*
 * This LED mask returns true for every LED and every channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableANLMask : LEDMask
	{
		internal override bool Mask(AcpKeyId ledId, Channel channel)
		{
			return true;
		}
	}
}
