/*
 * This LED mask returns false for NocalGreen, NocalRed and RevertButtonRed, and true otherwise on
 * any channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableQuickSinMask : LEDMask
	{
		internal override bool Mask(AcpKeyId ledId, Channel channel)
		{
			if (ledId == AcpKeyId.NocalGreen || ledId == AcpKeyId.NocalRed
				|| ledId == AcpKeyId.RevertButtonRed)
			{
				return false;
			}
			return true;
		}
	}
}
