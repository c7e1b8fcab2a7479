/*
 * This LED mask for the MLD mode returns false for ten listed LEDs, including AR, SNR and
 * RevertButtonRed, and true for the rest regardless of channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableMLDLEDMask : LEDMask
	{
		internal override bool Mask(AcpKeyId ledId, Channel channel)
		{
			switch (ledId)
			{
				case AcpKeyId.TestExit:
				case AcpKeyId.StartStop:
				case AcpKeyId.ToneOn:
				case AcpKeyId.NocalGreen:
				case AcpKeyId.NocalRed:
				case AcpKeyId.U1:
				case AcpKeyId.U2:
				case AcpKeyId.AR:
				case AcpKeyId.SNR:
				case AcpKeyId.RevertButtonRed:
					return false;
			}
			return true;
		}
	}
}
