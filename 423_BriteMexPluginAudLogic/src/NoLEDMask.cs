/*
 * This LED mask returns false for every LED and every channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	sealed class NoLEDMask : LEDMask
	{
		internal override bool Mask(AcpKeyId ledId, Channel channel)
		{
			return false;
		}
	}
}
