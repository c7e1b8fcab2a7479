/*
 * This LED mask is chosen for the Aurical mode; it returns false for eight listed keys and true
 * for all others on any channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableABLBLEDMask : LEDMask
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
				case AcpKeyId.Ear:
				case AcpKeyId.U1:
				case AcpKeyId.U2:
					return false;
			}
			return true;
		}
	}
}
