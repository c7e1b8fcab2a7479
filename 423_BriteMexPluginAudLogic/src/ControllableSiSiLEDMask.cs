/*
 * This LED mask returns false on the Speech channel and true on any other channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableSiSiLEDMask : LEDMask
	{
		internal override bool Mask(AcpKeyId ledId, Channel channel)
		{
			if (channel == Channel.Speech)
			{
				return false;
			}
			return true;
		}
	}
}
