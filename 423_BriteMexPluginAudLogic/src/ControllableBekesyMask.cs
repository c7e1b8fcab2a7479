/*
 * This LED mask returns false for both Nocal LEDs, RevertButtonRed and TrackCenterRed, and true
 * otherwise on any channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableBekesyMask : LEDMask
	{
		internal override bool Mask(AcpKeyId ledId, Channel channel)
		{
			if (ledId == AcpKeyId.NocalGreen || ledId == AcpKeyId.NocalRed
				|| ledId == AcpKeyId.RevertButtonRed || ledId == AcpKeyId.TrackCenterRed)
			{
				return false;
			}
			return true;
		}
	}
}
